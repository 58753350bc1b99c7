// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent. Listeners added in code are not serialized;
// persistent calls (what a scene or prefab holds: a target object, its method's name and a fixed argument, or none
// for the event's own) are serialized, so Instantiate carries them to the clone, pointing at the clone's objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public enum PersistentListenerMode { Void, Fixed, EventDefined }

    [Serializable]
    class PersistentCall
    {
        [SerializeField] public Object m_Target;
        [SerializeField] public string m_MethodName;
        [SerializeField] public PersistentListenerMode m_Mode;
        [SerializeField] public Object m_ObjectArgument;
        [SerializeField] public int m_IntArgument;
        [SerializeField] public float m_FloatArgument;
        [SerializeField] public string m_StringArgument;
        [SerializeField] public bool m_BoolArgument;

        public void Invoke(object eventArgument)
        {
            if (m_Target == null) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var method = m_Target.GetType().GetMethods(flags).First(m => m.Name == m_MethodName && m.GetParameters().Length == (m_Mode == PersistentListenerMode.Void ? 0 : 1));
            object[] args = null;
            if (m_Mode == PersistentListenerMode.Fixed)
            {
                var type = method.GetParameters()[0].ParameterType;
                args = new[] { type == typeof(int) ? m_IntArgument : type == typeof(float) ? m_FloatArgument : type == typeof(bool) ? m_BoolArgument
                    : type == typeof(string) ? m_StringArgument : (object)m_ObjectArgument };
            }
            else if (m_Mode == PersistentListenerMode.EventDefined) args = new[] { eventArgument };
            try { method.Invoke(m_Target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added in code are not serialized, so a clone starts without them.
        [NonSerialized] private readonly List<Delegate> m_Calls = new List<Delegate>();

        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected void AddCall(Delegate call) { m_Calls.Add(call); }

        protected void RemoveCall(Delegate call) { m_Calls.Remove(call); }

        // A copy, so a listener may add or remove listeners while the event runs.
        protected Delegate[] GetCalls() { return m_Calls.ToArray(); }

        // The persistent calls run first, as Unity runs them.
        protected void InvokePersistent(object argument)
        {
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke(argument);
        }

        public void RemoveAllListeners() { m_Calls.Clear(); }

        /// <summary>Stand-in only: adds a call as the scene or a prefab holds it: a method of a scene object, with no argument.</summary>
        public void AddPersistentListener(UnityAction call) { AddPersistent(call, PersistentListenerMode.Void, null); }

        /// <summary>Stand-in only: adds a call as the scene or a prefab holds it, with the fixed argument the scene
        /// gives it (an int, float, bool, string or object).</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) { AddPersistent(call, PersistentListenerMode.Fixed, argument); }

        protected void AddPersistent(Delegate call, PersistentListenerMode mode, object argument)
        {
            if (!(call.Target is Object target)) throw new ArgumentException("A persistent call's target is a scene object: " + call.Method.Name);
            m_PersistentCalls.Add(new PersistentCall
            {
                m_Target = target, m_MethodName = call.Method.Name, m_Mode = mode, m_ObjectArgument = argument as Object,
                m_IntArgument = argument is int i ? i : 0, m_FloatArgument = argument is float f ? f : 0f,
                m_StringArgument = argument as string, m_BoolArgument = argument is bool b && b,
            });
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var call in GetCalls()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        /// <summary>Stand-in only: adds a call as the scene or a prefab holds it, passed the event's own argument.</summary>
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistent(call, PersistentListenerMode.EventDefined, null); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var call in GetCalls()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
