// Stand-in for UnityStandardAssets.ImageEffects.BloomOptimized: a camera effect switched on and off (nothing is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour { }
}
