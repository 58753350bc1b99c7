// Stand-in for DOTween's DOTweenModuleSprite (DG.Tweening): DOColor and DOFade on SpriteRenderer.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens a SpriteRenderer's whole colour, or only its alpha, with the renderer as target.
    /// </summary>
    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }
    }
}
