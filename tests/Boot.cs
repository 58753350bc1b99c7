// Starts the game for a test as the example does: a fresh engine, fresh saved preferences, the scene loaded.
using System.Collections.Generic;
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
        EngineLoop.Reset();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + System.Environment.ProcessId + ".json");
        PlayerPrefs.DeleteAll();
        savedPrefs?.Invoke(PlayerPrefs.FilePath);
        Errors.Clear();
        MainScene.Load();
        EngineLoop.Step(1);
    }

    /// <summary>Runs frames for the given seconds of game time.</summary>
    public static void Wait(float seconds)
    {
        EngineLoop.Step(Mathf.CeilToInt(seconds / EngineLoop.FrameTime));
    }
}
