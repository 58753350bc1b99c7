// Stand-in for UnityEngine.RectTransformUtility and ICanvasRaycastFilter: maps screen points onto a RectTransform's plane.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class RectTransformUtility
    {
        // With no camera (an overlay canvas) screen pixels are world units; with one, the point is taken at the
        // depth of the rectangle in front of a camera that looks along +z.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 position = rect.position;
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, position.z);
                return true;
            }
            float depth = position.z - cam.transform.position.z;
            if (depth <= 0f)
            {
                worldPoint = Vector3.zero;
                return false;
            }
            worldPoint = cam.ViewportToWorldPoint(new Vector3(screenPoint.x / Screen.width, screenPoint.y / Screen.height, depth));
            worldPoint.z = position.z;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint))
            {
                localPoint = Vector2.zero;
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(worldPoint);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 localPoint;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint) && rect.rect.Contains(localPoint);
        }
    }
}
