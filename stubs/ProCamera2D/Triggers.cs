// Stand-in for ProCamera2D's triggers: TriggerBoundaries, when the camera targets enter its box on the frame loop, moves the
// camera's numeric boundaries to its own (relative to its position) and raises OnEnteredTrigger.
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DTriggerBoundaries : MonoBehaviour
    {
        public float UpdateInterval = 0.1f;
        public bool UseLeftBoundary = true;
        public bool UseRightBoundary = true;
        public float TopBoundary;
        public float BottomBoundary;
        public float LeftBoundary;
        public float RightBoundary;
        public Action OnEnteredTrigger;

        private float elapsed;
        private bool inside;

        private void OnEnable()
        {
            inside = false;
            elapsed = 0f;
        }

        private void Update()
        {
            elapsed += Time.deltaTime;
            if (elapsed < UpdateInterval) return;
            elapsed = 0f;
            var camera = ProCamera2D.Instance;
            if (camera == null || camera.CameraTargets.Count == 0) return;
            var point = Vector3.zero;
            foreach (var target in camera.CameraTargets) point += target.TargetTransform.position;
            point /= camera.CameraTargets.Count;
            var center = transform.position;
            var size = transform.lossyScale;
            var nowInside = Mathf.Abs(point.x - center.x) <= Mathf.Abs(size.x) / 2f && Mathf.Abs(point.y - center.y) <= Mathf.Abs(size.y) / 2f;
            if (nowInside && !inside)
            {
                var bounds = camera.GetComponent<ProCamera2DNumericBoundaries>();
                if (bounds != null)
                {
                    // Unlike the real trigger, the boundaries change at once with no transition
                    // and are always relative to the trigger's position.
                    bounds.TopBoundary = center.y + TopBoundary;
                    bounds.BottomBoundary = center.y + BottomBoundary;
                    if (UseLeftBoundary) bounds.LeftBoundary = center.x + LeftBoundary;
                    if (UseRightBoundary) bounds.RightBoundary = center.x + RightBoundary;
                }
                OnEnteredTrigger?.Invoke();
            }
            inside = nowInside;
        }
    }

    public class ProCamera2DTriggerZoom : MonoBehaviour
    {
        public float TargetZoom;
    }
}
