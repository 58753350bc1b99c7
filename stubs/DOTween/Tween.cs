// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): one running tween and how it advances.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A tween: waits its delay, then at its start reads its start values and fires OnStart, then moves
    /// its value along the ease for each loop, and at the end fires OnComplete and, if auto-killed, dies.
    /// </summary>
    public abstract class Tween
    {
        internal object id, target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal bool isIndependentUpdate, autoKill = true, isRelative, isSpeedBased;
        internal TweenCallback onStart, onStepComplete, onComplete;
        internal bool active = true, isComplete;

        // Set by the maker of the tween: read the start values, the distance for speed-based
        // tweens (null where speed cannot apply), and set the value at an eased fraction.
        internal Action startup;
        internal Func<float> length;
        internal Action<float> apply;

        bool startedUp;
        float delayElapsed, position;

        internal void Update(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { active = false; return; }
            if (isComplete) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            if (!StartUp()) return;
            position += dt;
            Goto();
        }

        bool StartUp()
        {
            if (startedUp) return true;
            startedUp = true;
            startup?.Invoke();
            if (isSpeedBased && length != null) duration = duration > 0 ? length() / duration : 0;
            onStart?.Invoke();
            return active;
        }

        void Goto()
        {
            int loop = duration > 0 ? (int)(position / duration) : 0;
            if (duration <= 0 || loops >= 0 && loop >= loops) { Finish(); return; }
            Apply(loop, (position - loop * duration) / duration);
        }

        void Apply(int loop, float t)
        {
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            apply?.Invoke(EaseCurves.Evaluate(easeType, backwards ? 1 - t : t));
        }

        void Finish()
        {
            Apply(Math.Max(loops, 1) - 1, 1);
            isComplete = true;
            onStepComplete?.Invoke();
            onComplete?.Invoke();
            if (autoKill) active = false;
        }

        internal void GotoEnd()
        {
            if (!active || isComplete) return;
            delayElapsed = delay;
            if (StartUp()) Finish();
        }

        internal void Rewind()
        {
            delayElapsed = position = 0;
            isComplete = false;
            if (startedUp) Apply(0, 0);
        }
    }

    public class Tweener : Tween
    {
        internal bool closePath;
    }

    /// <summary>Made by DOJump and DOVirtual.DelayedCall; speed-based does not apply to it.</summary>
    public sealed class Sequence : Tween
    {
    }
}
