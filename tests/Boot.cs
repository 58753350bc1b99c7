// Starts the game for a test as the example does: a fresh engine, fresh saved preferences, the scene loaded.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Boot
{
    /// <summary>The exceptions and errors the engine logged since the last Start.</summary>
    public static readonly List<string> Errors = new List<string>();

    static Boot()
    {
        Debug.WriteToConsole = false;
        Application.logMessageReceived += (text, trace, type) =>
        {
            if (type == LogType.Exception || type == LogType.Error) Errors.Add(text);
        };
    }

    /// <summary>Loads the scene for a new player (or with the given saved preferences) and runs its first frame.</summary>
    public static void Start(System.Action<string> savedPrefs = null)
    {
        Fresh(savedPrefs);
        MainScene.Load();
        EngineLoop.Step(1);
    }

    /// <summary>A fresh engine and process with the given saved preferences, before the scene loads.</summary>
    public static void Fresh(System.Action<string> savedPrefs = null)
    {
        EngineLoop.Reset();
        ResetStatics();
        string path = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + System.Environment.ProcessId + ".json");
        File.Delete(path);
        savedPrefs?.Invoke(path);
        PlayerPrefs.FilePath = path;
        Errors.Clear();
        Random.InitState(1);
    }

    /// <summary>Quits the game (which writes the preferences, unless told not to) and starts it again on them.</summary>
    public static void Restart(bool save = true)
    {
        if (save) Application.Quit();
        string saved = File.Exists(PlayerPrefs.FilePath) ? File.ReadAllText(PlayerPrefs.FilePath) : "{}";
        Start(path => File.WriteAllText(path, saved));
    }

    static List<KeyValuePair<FieldInfo, object>> initialStatics;

    /// <summary>
    /// As a new process: the game's static fields go back to the values they had before the first run (plain
    /// values, nulls, and collections that started empty are emptied again).
    /// </summary>
    static void ResetStatics()
    {
        if (initialStatics == null)
        {
            initialStatics = new List<KeyValuePair<FieldInfo, object>>();
            foreach (var type in typeof(GameData).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral) continue;
                    object v = f.GetValue(null);
                    if (v == null || v is string || f.FieldType.IsValueType || (v is ICollection c && c.Count == 0))
                        initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, v));
                }
            }
        }
        foreach (var pair in initialStatics)
        {
            if (pair.Value is IList list) list.Clear();
            else if (pair.Value is IDictionary dict) dict.Clear();
            else if (!pair.Key.IsInitOnly) pair.Key.SetValue(null, pair.Value);
        }
    }

    /// <summary>Runs frames for the given seconds of game time.</summary>
    public static void Wait(float seconds)
    {
        EngineLoop.Step(Mathf.CeilToInt(seconds / EngineLoop.FrameTime));
    }
}
