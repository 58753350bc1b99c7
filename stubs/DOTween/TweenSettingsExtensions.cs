// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (DG.Tweening): the Set.../On... chain calls, Kill and Complete.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.isSpeedBased = isSpeedBased; return t; }
        /// <summary>true runs the tween on unscaled time, so Time.timeScale does not slow it.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>For a path tween: closePath joins the last waypoint back to the first.</summary>
        public static Tweener SetOptions(this Tweener t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None) { t.closePath = closePath; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>complete first sends the tween to its end and fires OnComplete. A null tween is ignored.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            if (complete) t.GotoEnd();
            t.active = false;
        }

        /// <summary>Sends the tween to its end value and fires OnComplete.</summary>
        public static void Complete(this Tween t)
        {
            t?.GotoEnd();
        }
    }
}
