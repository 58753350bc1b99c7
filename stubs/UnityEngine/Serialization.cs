// Stand-in for Unity's serialization as Instantiate and scene loading use it: which fields are serialized,
// cloning with references inside the clone remapped, and filling a blank scene's references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class SerializedFields
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        public static FieldInfo[] Of(Type type)
        {
            if (cache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            return cache[type] = list.ToArray();
        }

        public static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested arrays and lists pass here too, while Unity skips a field whose element type
            // is itself an array or a list.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            // Any struct passes here, while Unity serializes a struct of the game's own only when
            // it carries [Serializable].
            if (t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition && !typeof(IDictionary).IsAssignableFrom(t);
        }
    }

    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>(), 0);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Any other asset is rebuilt with its parameterless constructor, and only its name
                // is carried over, so its data is lost and a type without such a constructor
                // throws; Unity copies the data and adds (Clone) to the name.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name;
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            bool building = EngineLoop.BuildingAssets;
            EngineLoop.BuildingAssets = false;
            var root = CopyTree(source, map);
            EngineLoop.BuildingAssets = building;
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
            root.name = source.name + "(Clone)";
            var t = root.transform;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent != null && worldPositionStays)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) EngineLoop.ComponentAdded(c);
            root.SetActive(source.activeSelf);
            return original is GameObject ? (Object)root : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.SetActiveRaw(false);
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            var st = (RectTransform)source.transform;
            var t = (RectTransform)go.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            t.sizeDelta = st.sizeDelta; t.anchorMin = st.anchorMin; t.anchorMax = st.anchorMax; t.pivot = st.pivot;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledRaw(b.enabled);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(t, false);
                cc.SetActiveRaw(child.gameObject.activeSelf);
            }
            return go;
        }

        public static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields.Of(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null stays null in the clone, while Unity's copy turns a null string, array,
                // list or serializable class field into an empty one.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                    return copy;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > 12) return value;
            var clone = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }

    /// <summary>Fills a blank scene's unset serialized references, as a scene with blank art would have them.</summary>
    class SceneBuilder
    {
        const int MaxDepth = 6;
        readonly GameObject[] roots;
        readonly HashSet<(object, string)> set;
        static Dictionary<string, string> dataFiles;

        /// <summary>set: the (object, field) pairs a prefab's file sets, which are not filled.</summary>
        public SceneBuilder(GameObject[] roots, HashSet<(object, string)> set = null)
        {
            this.roots = roots ?? new GameObject[0];
            this.set = set ?? new HashSet<(object, string)>();
        }

        public void Fill(GameObject go, int depth)
        {
            foreach (var c in go.components.ToArray())
                if (!(c is Transform)) FillObject(c, go, depth);
        }

        void FillObject(object target, GameObject owner, int depth)
        {
            foreach (var f in SerializedFields.Of(target.GetType()))
            {
                if (f.DeclaringType.Namespace == "UnityEngine") continue;
                // A hidden reference to one of the game's own classes is wired by its code, not in the scene.
                if (f.IsDefined(typeof(HideInInspector), false) && typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly != typeof(Object).Assembly) continue;
                if (f.GetValue(target) != null || set.Contains((target, f.Name))) continue;
                var value = Make(f.FieldType, f.Name, owner, depth);
                if (value != null) f.SetValue(target, value);
            }
        }

        object Make(Type t, string fieldName, GameObject owner, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t == typeof(GameObject))
                return depth < MaxDepth ? Child(owner, fieldName).gameObject : null;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                // A Transform field names a point of its own (a muzzle, an effect, an edge), not the object itself.
                if (t == typeof(Transform) || t == typeof(RectTransform)) return depth < MaxDepth ? Child(owner, fieldName) : null;
                var own = owner.GetComponent(t);
                if (own != null) return own;
                var shared = roots.Select(r => r.GetComponent(t)).FirstOrDefault(c => c != null);
                if (shared != null) return shared;
                if (depth >= MaxDepth) return null;
                var child = Child(owner, fieldName);
                var comp = child.gameObject.AddComponent(t);
                // A button or toggle as the editor makes one: its image beside it.
                if (comp is UI.Selectable && child.gameObject.GetComponent<UI.Graphic>() == null) child.gameObject.AddComponent<UI.Image>();
                Fill(child.gameObject, depth + 1);
                return comp;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                var path = DataFileOf(t);
                var so = path != null ? Resources.Load(path, t) : null;
                if (so == null)
                {
                    so = ScriptableObject.CreateInstance(t);
                    FillObject(so, owner, depth + 1);
                }
                return so;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
                var blank = (Object)Activator.CreateInstance(t);
                blank.name = fieldName;
                return blank;
            }
            if (!t.IsValueType && SerializedFields.IsSerializable(t) && t.GetConstructor(Type.EmptyTypes) != null && depth < MaxDepth + 4)
            {
                var inst = Activator.CreateInstance(t);
                FillObject(inst, owner, depth + 1);
                return inst;
            }
            return null;
        }

        static Transform Child(GameObject owner, string fieldName)
        {
            var go = new GameObject(fieldName.TrimStart('_'));
            go.transform.SetParent(owner.transform, false);
            return go.transform;
        }

        /// <summary>The Resources path of the data file shipped for a ScriptableObject type (a .json file named after it), or null.</summary>
        static string DataFileOf(Type t)
        {
            if (dataFiles == null)
            {
                dataFiles = new Dictionary<string, string>();
                if (Directory.Exists(Resources.Root))
                    foreach (var file in Directory.GetFiles(Resources.Root, "*.json", SearchOption.AllDirectories))
                    {
                        var rel = Path.GetRelativePath(Resources.Root, file).Replace('\\', '/');
                        var key = Path.GetFileNameWithoutExtension(file);
                        if (!dataFiles.ContainsKey(key)) dataFiles[key] = rel.Substring(0, rel.Length - 5);
                    }
            }
            return dataFiles.TryGetValue(t.Name, out var p) ? p : null;
        }

        /// <summary>Builds the blank asset a prefab path stands for: an object carrying the given components, set up as its
        /// file says before its unset references are filled.</summary>
        public static GameObject BlankPrefab(string name, Type[] components, HashSet<(object, string)> set = null, Action<GameObject> setUp = null)
        {
            bool building = EngineLoop.BuildingAssets;
            EngineLoop.BuildingAssets = true;
            var go = new GameObject(name);
            foreach (var component in components) if (component != null) go.AddComponent(component);
            setUp?.Invoke(go);
            new SceneBuilder(null, set).Fill(go, 1);
            EngineLoop.BuildingAssets = building;
            return go;
        }
    }
}
