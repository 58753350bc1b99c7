// Stand-in for Spine.Unity.Modules.SkeletonGhost: the after-image trail switch (nothing is drawn).
using UnityEngine;

namespace Spine.Unity.Modules
{
    public class SkeletonGhost : MonoBehaviour
    {
        public bool ghostingEnabled = true;
    }
}
