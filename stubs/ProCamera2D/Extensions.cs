// Stand-in for ProCamera2D's extensions: numeric boundaries, shake, forward focus and distance limit hold their settings.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public bool UseTopBoundary;
        public float TopBoundary;
        public bool UseBottomBoundary;
        public float BottomBoundary;
        public bool UseLeftBoundary;
        public float LeftBoundary;
        public bool UseRightBoundary;
        public float RightBoundary;
        public bool UseSoftBoundaries;
        public float Softness;
        public float SoftAreaSize;
    }

    // A shake only moves the drawn view, which this stand-in does not draw; it keeps the preset asked last.
    public class ProCamera2DShake : MonoBehaviour
    {
        /// <summary>Stand-in only: the preset index of the last shake asked for, -1 before any.</summary>
        public int LastPreset { get; private set; } = -1;

        public void Shake(int presetIndex) { LastPreset = presetIndex; }
        public void StopShaking() { }
    }

    public class ProCamera2DForwardFocus : MonoBehaviour { }

    public class ProCamera2DLimitDistance : MonoBehaviour { }
}
