using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// JsonUtility for lists, which it cannot write at the top level: the list goes inside a wrapper
/// object with one field, Items.
/// </summary>
public static class JsonHelper
{
    [Serializable]
    private class Wrapper<T>
    {
        public List<T> Items;
    }

    /// <summary>
    /// Null when json holds no wrapper (an empty string).
    /// </summary>
    public static List<T> FromJson<T>(string json)
    {
        var wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper == null ? null : wrapper.Items;
    }

    public static string ToJson<T>(List<T> list)
    {
        return JsonUtility.ToJson(new Wrapper<T> { Items = list });
    }
}
