// Stand-in for ProCamera2D's core component (Com.LuisPedroFonseca.ProCamera2D): holds its follow settings and targets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    [Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public static ProCamera2D Instance { get; private set; }

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();
        public float HorizontalFollowSmoothness;
        public float VerticalFollowSmoothness;
        public float OffsetX;
        public float OffsetY;

        private void Awake() { Instance = this; }

        public CameraTarget AddCameraTarget(Transform targetTransform)
        {
            var target = new CameraTarget { TargetTransform = targetTransform };
            CameraTargets.Add(target);
            return target;
        }

        // The visible area is not drawn here, so there is no screen size to work out.
        public void CalculateScreenSize() { }
    }
}
