// Stand-in for the remote config service: no fetch happens here, so each key answers the default added for it.
using System.Collections.Generic;

public static class RemoteConfig
{
    private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

    public static void AddDefault(string key, string value)
    {
        defaults[key] = value;
    }

    public static string GetString(string key)
    {
        return defaults.TryGetValue(key, out var value) ? value : null;
    }
}
