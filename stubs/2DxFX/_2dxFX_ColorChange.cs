// Stand-in for 2DxFX's _2dxFX_ColorChange: a colour-shift effect component holding its settings (nothing is drawn).
using UnityEngine;

public class _2dxFX_ColorChange : MonoBehaviour
{
    public float _Tolerance;
    public float _Saturation;
}
