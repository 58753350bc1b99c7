// Stand-in for DOTween's DOVirtual (DG.Tweening): DelayedCall on the frame loop.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        /// <summary>Calls callback after delay seconds; by default on unscaled time, as ignoreTimeScale says.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Add(new Sequence { duration = delay, onStepComplete = callback, isIndependentUpdate = ignoreTimeScale });
        }
    }
}
