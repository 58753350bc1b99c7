// Stand-in for UnityEngine.ScriptableObject: a data asset; Resources.Load reads one from its JSON file.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            // An abstract type throws here, while Unity's CreateInstance logs a warning and
            // returns null.
            var so = CreateBlank(type);
            so.Loaded();
            return so;
        }

        internal static ScriptableObject CreateBlank(Type type)
        {
            // Unity makes an asset even when the class has no parameterless constructor.
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return (ScriptableObject)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal void Loaded()
        {
            foreach (var message in new[] { "Awake", "OnEnable" })
                for (var t = GetType(); t != typeof(ScriptableObject); t = t.BaseType)
                {
                    var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m == null) continue;
                    try { m.Invoke(this, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    break;
                }
        }
    }
}
