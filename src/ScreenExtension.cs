using UnityEngine;

namespace Sydelio.Common
{
    public static class ScreenExtension
    {
        /// <summary>
        /// Compares the screen's width to height ratio with 16:9: 1 when wider, -1 when narrower,
        /// 0 when it is 16:9 to two decimals.
        /// </summary>
        public static int ComapreScreenSizeWith169()
        {
            float ratio = (float)Screen.width / Screen.height;
            float ratio169 = 16f / 9f;
            if (Mathf.Abs(ratio - ratio169) < 0.01f)
                return 0;
            return ratio > ratio169 ? 1 : -1;
        }
    }
}
