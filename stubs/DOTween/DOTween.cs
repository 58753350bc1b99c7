// Stand-in for DOTween's DOTween class (DG.Tweening): holds the running tweens and advances them on the engine stand-in's frame loop.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static DOTweenComponent component;

        // The running tweens live on the runner, so they end with it.
        static List<Tween> tweens { get { return component == null ? new List<Tween>() : component.tweens; } }

        /// <summary>A float tween that reads its value from getter when it starts.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration);
        }

        /// <summary>A float tween from startValue to endValue that only calls setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Make(null, () => startValue, setter, endValue, duration);
        }

        /// <summary>Kills every tween whose id or target is targetOrId; complete first sends them to their end.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !(Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId))) continue;
                t.Kill(complete);
                killed++;
            }
            return killed;
        }

        internal static void Restart(object target)
        {
            foreach (var t in tweens.ToArray()) if (t.active && ReferenceEquals(t.target, target)) t.Rewind();
        }

        internal static Tweener Make(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = new Tweener { target = target, duration = duration };
            float from = 0, to = 0;
            t.startup = () => { from = getter(); to = t.isRelative ? from + endValue : endValue; };
            t.length = () => System.Math.Abs(to - from);
            t.apply = p => setter(from + (to - from) * p);
            return Add(t);
        }

        internal static Tweener Make(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            var t = new Tweener { target = target, duration = duration };
            Vector3 from = default, to = default;
            t.startup = () => { from = getter(); to = t.isRelative ? from + endValue : endValue; };
            t.length = () => (to - from).magnitude;
            t.apply = p => setter(from + (to - from) * p);
            return Add(t);
        }

        internal static Tweener Make(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            var t = new Tweener { target = target, duration = duration };
            Color a = default, b = default;
            t.startup = () => { a = getter(); b = endValue; };
            t.apply = p => setter(new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p));
            return Add(t);
        }

        /// <summary>Hands the tween to the runner, which advances it each frame; the first one makes the "[DOTween]" runner.</summary>
        internal static T Add<T>(T t) where T : Tween
        {
            if (component == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                component = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Update()
        {
            foreach (var t in tweens.ToArray())
                if (t.active) t.Update(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            tweens.RemoveAll(t => !t.active);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The runner on the "[DOTween]" object: advances every tween each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            DOTween.Update();
        }
    }
}
