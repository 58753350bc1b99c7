// Stand-in for Unity's player loop: message methods found by name, coroutines, Invoke, Destroy at the end of
// the frame, and Time advancing by a fixed step. EngineLoop.Step is the stand-in-only call that runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Seconds of game time one frame lasts at a timeScale of 1.</summary>
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static bool BuildingAssets;
        static SceneBuilder sceneBuilder;

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Due; public float Repeat; }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isAsset && !g.destroyed).ToArray(); }

        /// <summary>Runs the given number of frames; a touch on the UI (input) is handled in the first, in its update
        /// as Unity's event system handles it, after the new objects have started.</summary>
        public static void Step(int frames = 1, Action input = null)
        {
            for (int i = 0; i < frames; i++) Frame(i == 0 ? input : null);
        }

        static void Frame(Action input)
        {
            // Each frame adds the same FrameTime of game time, unlike Unity, where a frame's
            // deltaTime follows the real time the frame took.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate runs exactly once per frame and no physics step follows it, unlike
            // Unity, which runs it as often as fixed steps fit into the frame.
            Broadcast("FixedUpdate");
            RunStarts();
            input?.Invoke();
            Broadcast("Update");
            RunInvokes();
            ResumeCoroutines(false);
            Broadcast("LateUpdate");
            ResumeCoroutines(true);
            RunDestroys();
        }

        static void RunStarts()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started || mb.destroyed || !mb.awoken || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                var result = Call(mb, "Start", null);
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
            }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && Find(mb.GetType(), message) != null) Call(mb, message, null);
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (!methodCache.TryGetValue(type, out var byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Base classes are searched only until a match is found, so a derived class's method
            // hides a base one of the same name; a miss is cached as null too.
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return byName[name] = found;
        }

        /// <summary>Calls a message method by name, as Unity does; an exception is logged and the loop goes on.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                return m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        internal static void Send(MonoBehaviour mb, string name, object arg) { Call(mb, name, arg); }

        // ---- activation ----
        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.enabledCalled) { mb.enabledCalled = true; Call(mb, "OnEnable", null); }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            StopAllCoroutines(mb);
            if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable", null); }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (nowActive) { if (go.activeInHierarchy) Activate(mb); }
                else Deactivate(mb);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) HierarchyActiveChanged(child.gameObject, nowActive);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(mb);
            else if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable", null); }
        }

        // ---- destroying ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            var due = pendingDestroy.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due) pendingDestroy.Remove(p);
            foreach (var p in due) if (!p.Key.destroyed) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (mb.awoken) Call(mb, "OnDestroy", null);
                behaviours.Remove(mb);
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    if (top is CustomYieldInstruction) return;   // a finished wait resumes its caller next frame
                    continue;
                }
                var current = top.Current;
                // A WaitForFixedUpdate lands in the default case, so it resumes with the null
                // waits after Update, unlike Unity, which resumes it after FixedUpdate.
                switch (current)
                {
                    case WaitForSeconds w: co.waitLeft = w.seconds; co.waitingOn = w; return;
                    case WaitForEndOfFrame e: co.waitingOn = e; return;
                    case Coroutine other: co.waitingOn = other; return;
                    case CustomYieldInstruction custom: co.stack.Push(custom); return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    default: return;   // null and anything else: the next frame
                }
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { Finish(co); continue; }
                if ((co.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                switch (co.waitingOn)
                {
                    case WaitForSeconds _:
                        co.waitLeft -= Time.deltaTime;
                        // Counting down leaves float drift: at a timeScale of 1, a 0.1 wait can
                        // keep a tiny remainder after five subtractions of 0.02, and the 1e-5
                        // margin lets it end on the fifth frame.
                        if (co.waitLeft > 1e-5f) continue;
                        break;
                    case Coroutine other when !other.done: continue;
                }
                Advance(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine, IEnumerator enumerator)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && ((routine != null && c == routine) || (enumerator != null && c.root == enumerator))).ToArray())
                Finish(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && c.root.GetType().Name.StartsWith("<" + methodName + ">")).ToArray())
                Finish(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner).ToArray()) Finish(co);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.Owner == owner && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.Due <= Time.time + 1e-5f).ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.Owner.destroyed) { invokes.Remove(inv); continue; }
                // The new Due is counted from the old Due, not from now: with Repeat 0.5 and Due
                // 1.0, the next run is due at 1.5 even if this pass came late.
                if (inv.Repeat > 0f) inv.Due += inv.Repeat; else invokes.Remove(inv);
                Call(inv.Owner, inv.Method, null);
            }
        }

        // ---- scenes ----
        /// <summary>
        /// Loads a scene whose root objects carry the given components (one object for each), as a scene with blank
        /// art would: every unset serialized reference is filled (see SceneBuilder), then all roots become active
        /// together. Objects not kept with DontDestroyOnLoad are destroyed first.
        /// </summary>
        public static GameObject[] LoadScene(params Type[] rootComponents) { return LoadScene(null, rootComponents.Select(t => new[] { t }).ToArray()); }

        /// <summary>As LoadScene; each root is the list of the components its object carries, and setUp runs on the
        /// filled roots before any of them wakes (for what no type can tell).</summary>
        public static GameObject[] LoadScene(Action<GameObject[]> setUp, params Type[][] roots)
        {
            // Old roots go through DestroyNow at once, so their OnDisable and OnDestroy run before
            // any new object is built.
            foreach (var go in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray()) DestroyNow(go);
            var objects = roots.Select(types =>
            {
                var go = new GameObject(types[0].Name);
                // The root is inactive while its components are added, so ComponentAdded does not
                // activate them, and no Awake runs before filling and setUp are done.
                go.SetActiveRaw(false);
                foreach (var t in types) go.AddComponent(t);
                return go;
            }).ToArray();
            var builder = sceneBuilder = new SceneBuilder(objects);
            foreach (var go in objects) builder.Fill(go, 0);
            setUp?.Invoke(objects);
            foreach (var go in objects) go.SetActiveRaw(true);
            foreach (var go in objects) if (go.activeInHierarchy) HierarchyActiveChanged(go, true);
            return objects;
        }

        /// <summary>Stand-in only: fills an object's unset references as LoadScene does (for objects a scene set-up adds).</summary>
        public static void FillReferences(GameObject go) { (sceneBuilder ?? new SceneBuilder(null)).Fill(go, 1); }

        /// <summary>Stand-in only: a blank prefab (an asset outside the scene) carrying the given components, its references filled as LoadScene fills them.</summary>
        public static GameObject Prefab(string name, params Type[] components) { return SceneBuilder.BlankPrefab(name, components); }

        /// <summary>Forgets every object, loaded asset, coroutine and pending call, and resets the clock (for a fresh run in one process).</summary>
        public static void Reset()
        {
            // Only roots are passed to DestroyTree, so no parent needs unlinking, and every live
            // behaviour gets OnDisable and OnDestroy before the lists are cleared.
            foreach (var go in objects.Where(g => g.transform.parent == null).ToArray()) DestroyTree(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Resources.ForgetLoaded();
        }
    }
}
