// Stand-in for UniRx's Scheduler (UniRx): MainThreadIgnoreTimeScale runs scheduled actions on the engine stand-in's frame loop in unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Scheduler
    {
        static IgnoreTimeScaleMainThreadScheduler mainThreadIgnoreTimeScale;

        public static IgnoreTimeScaleMainThreadScheduler MainThreadIgnoreTimeScale
        {
            get { return mainThreadIgnoreTimeScale ?? (mainThreadIgnoreTimeScale = new IgnoreTimeScaleMainThreadScheduler()); }
        }

        public class IgnoreTimeScaleMainThreadScheduler
        {
            readonly List<(float dueAt, float scheduledAt, Action<Action<TimeSpan>> action)> pending = new List<(float, float, Action<Action<TimeSpan>>)>();
            Dispatcher dispatcher;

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
                    dispatcher = go.AddComponent<Dispatcher>();
                    dispatcher.scheduler = this;
                }
                pending.Add((Time.unscaledTime + (float)dueTime.TotalSeconds, Time.unscaledTime, action));
            }

            internal void Update()
            {
                float now = Time.unscaledTime;
                var due = pending.FindAll(p => now >= p.dueAt && now > p.scheduledAt);
                pending.RemoveAll(p => due.Contains(p));
                foreach (var p in due) p.action(next => Schedule(next, p.action));
            }
        }

        /// <summary>The runner on the "MainThreadDispatcher" object.</summary>
        public class Dispatcher : MonoBehaviour
        {
            internal IgnoreTimeScaleMainThreadScheduler scheduler;

            void Update()
            {
                scheduler.Update();
            }
        }
    }
}
