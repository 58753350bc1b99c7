/*
 * Caches one WaitForSeconds per exact float duration, so repeated coroutine waits of the same
 * length reuse a single instance.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Yielder
{
    private static Dictionary<float, WaitForSeconds> timeInterval = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds Get(float time)
    {
        if (!timeInterval.ContainsKey(time))
        {
            timeInterval.Add(time, new WaitForSeconds(time));
        }

        return timeInterval[time];
    }
}
