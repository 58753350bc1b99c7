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

    // A shake only moves the drawn view, which this stand-in does not draw.
    public class ProCamera2DShake : MonoBehaviour
    {
        public void Shake(int presetIndex) { }
        public void StopShaking() { }
    }

    public class ProCamera2DForwardFocus : MonoBehaviour { }

    public class ProCamera2DLimitDistance : MonoBehaviour { }
}
