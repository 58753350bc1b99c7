// Stand-in for UnityEngine.Resources: assets under src/Resources/ (copied beside the program). A ScriptableObject
// is read from the JSON file at its path (a reference to another asset is that asset's path), a TextAsset is the
// file's text, a prefab path gives a blank object carrying the components its file names one a line (a .prefab
// file; a name may be followed by the JSON of that component's fields, where "." refers to the prefab itself;
// "child/Name" puts one on that child, made where the blank prefab has none, "child/UnityEngine.Transform" with its
// localPosition places it, and "tag T" tags the object), else the one named by the path's last part (where such a
// class exists), and art is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
    }

    public static class Resources
    {
        static string root;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>Stand-in only: the folder that holds the game's Resources (default: Resources beside the program).</summary>
        public static string Root
        {
            get { return root ?? (root = Path.Combine(AppContext.BaseDirectory, "Resources")); }
            set { root = value; cache.Clear(); }
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out var hit) && hit != null) return hit;
            var asset = LoadUncached(path, type);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        static string FileOf(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
        }

        static Object LoadUncached(string path, Type type)
        {
            var file = FileOf(path);
            string name = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null || type.IsAbstract) return null;
                var so = ScriptableObject.CreateBlank(type);
                JsonUtility.FromAssetJson(File.ReadAllText(file), so);
                so.name = name;
                so.Loaded();
                return so;
            }
            if (type == typeof(TextAsset))
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name };
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                var lines = file == null ? new string[0][] : File.ReadAllLines(file).Select(l => l.Trim().Split(new[] { ' ' }, 2)).ToArray();
                var named = lines.Select(l => FindType(l[0])).Where(t => t != null).ToArray();
                var component = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? type : FindType(name);
                if (component == null && file == null) return null;
                // A field the file sets is not filled as blank art, nor one it leaves empty (null).
                var set = new HashSet<(object, string)>();
                var go = SceneBuilder.BlankPrefab(name, named.Length > 0 ? named : new[] { component }, set, prefab =>
                {
                    foreach (var line in lines.Where(l => l[0] == "tag")) prefab.tag = line[1];
                    foreach (var line in lines.Where(l => l.Length > 1 && l[0] != "tag" && !l[0].Contains('/')))
                        Apply(line[1], prefab.GetComponent(FindType(line[0])), prefab, set);
                });
                bool building = EngineLoop.BuildingAssets;
                EngineLoop.BuildingAssets = true;
                foreach (var line in lines.Where(l => l[0].Contains('/')))
                {
                    var part = PartOf(go, line[0]);
                    if (line.Length > 1) Apply(line[1], part, go, set);
                    new SceneBuilder(null, set).Fill(part.gameObject, 2);
                }
                EngineLoop.BuildingAssets = building;
                return type == typeof(GameObject) || type == typeof(Object) ? (Object)go : go.GetComponent(type);
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var blank = (Object)Activator.CreateInstance(type);
            blank.name = name;
            return blank;
        }

        /// <summary>"child/Type": that component of the prefab's child, added (the child made) where it is not there yet.</summary>
        static Component PartOf(GameObject prefab, string path)
        {
            var parent = prefab.transform;
            foreach (var name in Path.GetDirectoryName(path).Split('/'))
            {
                var next = parent.Find(name);
                if (next == null)
                {
                    next = new GameObject(name).transform;
                    next.SetParent(parent, false);
                }
                parent = next;
            }
            var type = FindType(Path.GetFileName(path));
            return parent.GetComponent(type) ?? parent.gameObject.AddComponent(type);
        }

        static void Apply(string json, Component part, GameObject prefab, HashSet<(object, string)> set)
        {
            foreach (var field in JsonUtility.FromAssetJson(json, part, prefab)) set.Add((part, field));
        }

        static Type FindType(string name)
        {
            if (name.Length == 0) return null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name, false);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/'))
                .Select(rel => Load(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), type))
                .Where(o => o != null).ToArray();
        }

        internal static void ForgetLoaded() { cache.Clear(); }

    }
}
