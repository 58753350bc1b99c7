/*
 * Invokes optional actions only when they are non-null, either at once or after a delay through
 * UniRx's main-thread scheduler that ignores time scale, with an optional finish action after a
 * scheduled callback.
 */
using System;
using UniRx;

public class Callback
{
    public static void Call(Action callback)
    {
        if (callback != null)
        {
            try
            {
                callback();
            }
            catch
            {
                // Rethrows the original exception unchanged, so errors still reach the caller.
                throw;
            }
        }
    }
    public static void Call<T>(Action<T> callback, T value)
    {
        if (callback != null)
        {
            try
            {
                callback(value);
            }
            catch
            {
                throw;
            }
        }
    }
    /// <summary>
    /// A null callback schedules nothing, so finish never runs either.
    /// </summary>
    public static void CallSchedule(Action callback, float delayTime = 0, Action finish = null)
    {
        if (callback != null)
        {
            // The action runs later on the main thread, so an exception there does not reach the
            // code that called CallSchedule; finish runs only if callback returns normally.
            Scheduler.MainThreadIgnoreTimeScale.Schedule(TimeSpan.FromSeconds(delayTime), (time) =>
            {
                try
                {
                    callback();
                    if (finish != null)
                    {
                        finish();
                    }
                }
                catch
                {
                    throw;
                }
            });
        }
    }
    public static void CallSchedule<T>(Action<T> callback, T value, float delayTime = 0f, Action finish = null)
    {
        if (callback != null)
        {
            Scheduler.MainThreadIgnoreTimeScale.Schedule(TimeSpan.FromSeconds(delayTime), (time) => {
                try
                {
                    callback(value);
                    if (finish != null)
                    {
                        finish();
                    }
                }
                catch
                {
                    throw;
                }
            });
        }
    }
}
