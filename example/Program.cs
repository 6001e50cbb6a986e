using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: registers the scenes, loads scene 0 and plays frames of 0.02 s with what the
/// user types, one command a line (see README.md).
/// </summary>
public static class Program
{
    /// <summary>
    /// 50 frames per simulated second, so "100" plays 2 s.
    /// </summary>
    public const float FrameTime = 0.02f;

    public static void Main()
    {
        Scenes.Register();
        EngineHost.LoadScene(0);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try { Run(line); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is IndexOutOfRangeException)
            {
                // Flushed first so log lines from before the error print ahead of its message.
                Debug.Flush();
                Console.WriteLine("? " + e.Message);
            }
            Debug.Flush();
        }
    }

    /// <summary>Runs one command line.</summary>
    public static void Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        // Lets object names hold spaces: in "slide Volume Slider 0.5", Rest(1, 1) is "Volume
        // Slider".
        string Rest(int from, int dropLast = 0) => string.Join(" ", words.Skip(from).Take(words.Length - from - dropLast));
        switch (words[0])
        {
            case "click":
                Active(Rest(1)).GetComponent<Button>().onClick.Invoke();
                EngineHost.EndOfFrame();
                break;
            case "slide":
                Active(Rest(1, 1)).GetComponent<Slider>().value = float.Parse(words[^1], CultureInfo.InvariantCulture);
                EngineHost.EndOfFrame();
                break;
            case "set":
                Inspector.Set(Rest(1, 2), words[^2], words[^1]);
                break;
            case "show":
                Debug.Flush();
                Console.Write(Inspector.Show(Inspector.Find(Rest(1))));
                break;
            default:
                int frames = int.Parse(words[0], CultureInfo.InvariantCulture);
                var held = new List<string>();
                var axes = new Dictionary<string, float>();
                // "_" stands for a space inside one word; a word with one "=" sets an axis, any
                // other word is a held key.
                foreach (var word in words.Skip(1).Select(w => w.Replace('_', ' ')))
                {
                    var pair = word.Split('=');
                    if (pair.Length == 2) axes[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
                    else held.Add(word);
                }
                for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) EngineHost.Frame(FrameTime, held, axes);
                break;
        }
    }

    /// <summary>
    /// GameObject.Find sees only active objects, unlike Inspector.Find.
    /// </summary>
    static GameObject Active(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);
}
