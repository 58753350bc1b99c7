using UnityEngine;

/// <summary>
/// The game's log, written through Debug.
/// </summary>
public static class Logs
{
    public static void LogFormat(string format, params object[] args)
    {
        Debug.LogFormat(format, args);
    }
}
