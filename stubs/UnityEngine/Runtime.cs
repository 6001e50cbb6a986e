// Stands in for the Unity engine's runtime services: Time, Input, Debug, Application,
// SceneManager, Cursor, QualitySettings and PlayerPrefs. Not Unity; only the members the game's
// scripts use. Input reads what the host (EngineHost.Frame) holds for the frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>The scaled time of this frame; inside a physics step, the fixed step.</summary>
        public static float deltaTime { get => EngineHost.InFixedStep ? fixedDeltaTime : frameDelta; internal set => frameDelta = value; }
    }

    public enum KeyCode { None, E, Q, Escape }

    public static class Input
    {
        static bool Now(string name) => EngineHost.Held.Contains(name);
        static bool Before(string name) => EngineHost.HeldBefore.Contains(name);

        public static float GetAxis(string axisName) => EngineHost.Axes.TryGetValue(axisName, out float v) ? v : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => Now(buttonName);
        public static bool GetButtonDown(string buttonName) => Now(buttonName) && !Before(buttonName);
        public static bool GetButtonUp(string buttonName) => !Now(buttonName) && Before(buttonName);
        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    }

    /// <summary>Prints to standard output; a run of identical messages prints once, with its count.</summary>
    public static class Debug
    {
        static string last;
        static int repeats;

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);

        static void Write(string text)
        {
            EngineHost.Logs.Add(text);
            if (text == last) { repeats++; return; }
            Flush();
            last = text;
            repeats = 1;
        }

        /// <summary>Prints the message run still waiting for its count.</summary>
        public static void Flush()
        {
            if (last != null) Console.WriteLine(repeats > 1 ? $"{last} (x{repeats})" : last);
            last = null;
            repeats = 0;
        }
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    /// <summary>Keeps its values in PlayerPrefs.txt in the working folder, one "key=value" a line.</summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";

        static Dictionary<string, string> Read() => !System.IO.File.Exists(File) ? new Dictionary<string, string>() :
            System.IO.File.ReadAllLines(File).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);

        public static float GetFloat(string key, float defaultValue = 0) =>
            Read().TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;

        public static void SetFloat(string key, float value)
        {
            var all = Read();
            all[key] = value.ToString("R", CultureInfo.InvariantCulture);
            System.IO.File.WriteAllLines(File, all.Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame, through the builder the host registered.</summary>
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestLoad(sceneBuildIndex);
    }
}
