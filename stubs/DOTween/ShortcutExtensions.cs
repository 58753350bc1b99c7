// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): the DO... calls on Transform, Material and any Component.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // snapping: callers only pass false, so values are never rounded.
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.position.z, z => { var p = target.position; p.z = z; target.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Moves to endValue while hopping numJumps times jumpPower above the straight line.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var s = new Sequence { target = target, duration = duration };
            Vector3 from = default;
            s.startup = () => from = target.position;
            s.apply = p =>
            {
                float f = p * numJumps % 1f;
                target.position = from + (endValue - from) * p + Vector3.up * (jumpPower * 4 * f * (1 - f));
            };
            return DOTween.Add(s);
        }

        /// <summary>
        /// Moves along the straight segments from the current position through the waypoints, at an even
        /// speed; SetOptions(true) adds the segment back to the start. The path mode only orients, which
        /// nothing asks for.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathMode pathMode = PathMode.Full3D)
        {
            var t = new Tweener { target = target, duration = duration };
            var points = new List<Vector3>();
            float total = 0;
            t.startup = () =>
            {
                points.Add(target.position);
                points.AddRange(path);
                if (t.closePath) points.Add(points[0]);
                for (int i = 1; i < points.Count; i++) total += (points[i] - points[i - 1]).magnitude;
            };
            t.length = () => total;
            t.apply = p =>
            {
                float d = Mathf.Clamp01(p) * total;
                for (int i = 1; i < points.Count; i++)
                {
                    float seg = (points[i] - points[i - 1]).magnitude;
                    if (d <= seg || i == points.Count - 1)
                    {
                        target.position = seg > 0 ? points[i - 1] + (points[i] - points[i - 1]) * Mathf.Min(d / seg, 1) : points[i];
                        return;
                    }
                    d -= seg;
                }
            };
            return DOTween.Add(t);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Tweens the colour property of the given name, e.g. "_Black".</summary>
        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return DOTween.Make(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration);
        }

        /// <summary>Kills the tweens whose target is this; complete first sends them to their end.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Sends the live tweens whose target is this back to their start, delay included, and plays them again.</summary>
        public static void DORestart(this Component target)
        {
            DOTween.Restart(target);
        }
    }
}
