using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide events. A listener takes no argument or the dispatched parameter; listeners run in the
/// order they were added. Listeners added or removed while an event runs take effect from its next
/// dispatch.
/// </summary>
public static class EventDispatcher
{
    private static readonly Dictionary<EventKey, List<Delegate>> listeners = new Dictionary<EventKey, List<Delegate>>();

    /// <summary>
    /// With invokeNow set, the listener also runs right away.
    /// </summary>
    public static void AddListener(EventKey key, Action listener, bool invokeNow = false)
    {
        Add(key, listener);
        if (invokeNow)
            listener();
    }

    public static void AddListener(EventKey key, Action<object> listener)
    {
        Add(key, listener);
    }

    public static void RemoveListener(EventKey key, Action listener)
    {
        Remove(key, listener);
    }

    public static void RemoveListener(EventKey key, Action<object> listener)
    {
        Remove(key, listener);
    }

    public static void Dispatch(EventKey key, object param = null)
    {
        if (!listeners.TryGetValue(key, out var list))
            return;

        foreach (var listener in list.ToArray())
        {
            if (listener is Action action)
                action();
            else
                ((Action<object>)listener)(param);
        }
    }

    /// <summary>
    /// Dispatches the key of that name; with log set, the dispatch is also written to the log.
    /// </summary>
    public static void Dispatch(string key, object param = null, bool log = false)
    {
        if (log)
            Debug.Log("Dispatch " + key);
        Dispatch((EventKey)Enum.Parse(typeof(EventKey), key), param);
    }

    private static void Add(EventKey key, Delegate listener)
    {
        if (!listeners.TryGetValue(key, out var list))
        {
            list = new List<Delegate>();
            listeners.Add(key, list);
        }
        list.Add(listener);
    }

    private static void Remove(EventKey key, Delegate listener)
    {
        if (listeners.TryGetValue(key, out var list))
            list.Remove(listener);
    }
}
