// Stand-in for UniRx's Scheduler (UniRx): MainThreadIgnoreTimeScale runs scheduled actions on the engine stand-in's frame loop in unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Scheduler
    {
        public static readonly IgnoreTimeScaleMainThreadScheduler MainThreadIgnoreTimeScale = new IgnoreTimeScaleMainThreadScheduler();

        public class IgnoreTimeScaleMainThreadScheduler
        {
            MainThreadDispatcher dispatcher;

            /// <summary>
            /// Runs action on a later frame once dueTime of unscaled time has passed. action is handed a
            /// callback that schedules it again after the time it is given.
            /// </summary>
            public void Schedule(TimeSpan dueTime, Action<Action<TimeSpan>> action)
            {
                if (dispatcher == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    dispatcher = go.AddComponent<MainThreadDispatcher>();
                }
                dispatcher.pending.Add((Time.unscaledTime, Time.unscaledTime + (float)dueTime.TotalSeconds, () => action(next => Schedule(next, action))));
            }
        }
    }

    /// <summary>The runner on the "MainThreadDispatcher" object; its pending actions end with it.</summary>
    public class MainThreadDispatcher : MonoBehaviour
    {
        internal readonly List<(float scheduledAt, float dueAt, Action run)> pending = new List<(float, float, Action)>();

        void Update()
        {
            float now = Time.unscaledTime;
            var due = pending.FindAll(p => now > p.scheduledAt && now >= p.dueAt);
            pending.RemoveAll(p => now > p.scheduledAt && now >= p.dueAt);
            foreach (var p in due) p.run();
        }
    }
}
