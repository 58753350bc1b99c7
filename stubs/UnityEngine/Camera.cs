// Stand-in for UnityEngine.Camera: a perspective camera (Unity's default, 60 degrees) that maps points and draws nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2, CustomAxis = 3 }

    public class Camera : Behaviour
    {
        private const float FieldOfView = 60f;

        // The first enabled camera tagged MainCamera in the active scene objects.
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        // Only set while a camera renders, which never happens here.
        public static Camera current => null;

        public TransparencySortMode transparencySortMode { get; set; }

        private float Aspect => (float)Screen.width / Screen.height;
        private float TanHalfFov => (float)Math.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);

        // Viewport: x and y 0..1 across the view, z the distance in front of the camera in world units.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (p.z == 0f) return new Vector3(0.5f, 0.5f, 0f);
            float h = p.z * TanHalfFov;
            return new Vector3(0.5f + 0.5f * p.x / (h * Aspect), 0.5f + 0.5f * p.y / h, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = position.z * TanHalfFov;
            Vector3 p = new Vector3((position.x - 0.5f) * 2f * h * Aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * p;
        }
    }
}
