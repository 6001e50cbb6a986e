/*
 * Shared base for the xunit test classes, which drive the game's scenes through the engine host
 * and the Program command runner. The constructor runs before each test and puts the host back to
 * a fresh, repeatable state. Tests then use the helpers: load the level, place objects on the
 * floor plane, play frames with held buttons and axis values, and read or call members by
 * reflection. Parallel runs are switched off for the whole assembly, since every test shares the
 * host's static state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes on the Unity stand-in, as the example program does.</summary>
public abstract class Game
{
    /// <summary>
    /// Xunit builds a new instance for each test, so each test gets this reset, rethrow mode, fixed
    /// seed of 7 for UnityEngine.Random, and scene registration.
    /// </summary>
    protected Game()
    {
        EngineHost.Reset();
        EngineHost.RethrowExceptions = true;
        UnityEngine.Random.InitState(7);
        Scenes.Register();
    }

    /// <summary>Loads the mission level with its enemies put away, unless a test wants them.</summary>
    protected static void Level(bool enemies = false)
    {
        EngineHost.LoadScene(1);
        // Enemies are switched off by default so tests of other features are not disturbed by
        // guards.
        Obj("Enemies").SetActive(enemies);
    }

    /// <summary>The level with Enemy1 alone, standing at (x, z) and facing yaw.</summary>
    protected static void OneEnemy(float x, float z, float yaw = 0)
    {
        Level(enemies: true);
        Obj("Enemy2").SetActive(false);
        Put("Enemy1", x, z, yaw);
    }

    protected static void Play(float seconds, params string[] input)
    {
        // Entries shaped "name=value" become axis values, with underscores turned into spaces, so
        // "Mouse_X=9" sets axis "Mouse X" to 9. Every other entry is a button held down on every
        // frame.
        var axes = input.Where(i => i.Contains('=')).ToDictionary(i => i.Split('=')[0].Replace('_', ' '), i => float.Parse(i.Split('=')[1]));
        var held = input.Where(i => !i.Contains('=')).ToList();
        // The frame count is seconds divided by the frame time, rounded, so a duration under half
        // a frame plays no frames at all.
        for (int i = 0; i < Math.Round(seconds / Program.FrameTime); i++) EngineHost.Frame(Program.FrameTime, held, axes);
    }

    protected static GameObject Obj(string name) => Inspector.Find(name);
    protected static T Get<T>(string name) => Obj(name).GetComponent<T>();
    protected static Vector3 Pos(string name) => Obj(name).transform.position;

    protected static void Put(string name, float x, float z, float yaw = 0)
    {
        // Only x and z change; the object keeps its current height.
        Obj(name).transform.position = new Vector3(x, Obj(name).transform.position.y, z);
        Obj(name).transform.rotation = Quaternion.Euler(0, yaw, 0);
    }

    protected static object Field(object target, string name)
    {
        // DeclaredOnly on each type up the base chain lets private fields declared in base classes
        // be found. If no type has the field, the name is thrown as an ArgumentException.
        for (var t = target.GetType(); t != null; t = t.BaseType)
            if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                return f.GetValue(target);
        throw new ArgumentException(name);
    }

    protected static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

    /// <summary>
    /// Matches any log line that contains the text, not only whole lines.
    /// </summary>
    protected static bool Logged(string text) => EngineHost.Logs.Any(l => l.Contains(text));
}
