// Stand-in for DOTween's DOTweenModuleUI (DG.Tweening): the DO... calls on CanvasGroup, Image, Text and RectTransform.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        static readonly System.Random scramble = new System.Random(0);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);
        }

        // snapping: callers only pass false, so values are never rounded.
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.anchoredPosition.y, y => { var p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        /// <summary>
        /// Writes endValue over the current text from the left; with ScrambleMode.Numerals the part not
        /// written yet shows random digits. Callers pass no rich text and no scramble characters.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            var t = new Tweener { target = target, duration = duration };
            string from = "";
            t.startup = () => from = target.text ?? "";
            t.apply = p =>
            {
                int n = Math.Min(Math.Max((int)Math.Round(p * endValue.Length), 0), endValue.Length);
                var s = new StringBuilder(endValue, 0, n, endValue.Length);
                if (scrambleMode == ScrambleMode.Numerals)
                    for (int i = n; i < endValue.Length; i++) s.Append((char)('0' + scramble.Next(10)));
                else if (from.Length > n) s.Append(from, n, from.Length - n);
                target.text = s.ToString();
            };
            return DOTween.Add(t);
        }
    }
}
