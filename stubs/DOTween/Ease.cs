// Stand-in for DOTween's Ease (DG.Tweening): the ease curves the game uses, by their standard formulas.
using System;

namespace DG.Tweening
{
    /// <summary>Unset (a blank serialized field) plays as the default, OutQuad.</summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, OutSine, OutCirc, OutQuint, OutBack }

    internal static class EaseCurves
    {
        /// <summary>Maps the elapsed fraction t (0..1) of a loop to the eased fraction.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutQuint: t -= 1; return t * t * t * t * t + 1;
                case Ease.OutBack: const float s = 1.70158f; t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return -t * (t - 2); // OutQuad
            }
        }
    }
}
