// Stand-in for UnityEngine.RectTransformUtility: screen <-> rect conversions. A null camera
// means a screen-space overlay canvas, whose world space is in screen pixels (z = 0 plane).
namespace UnityEngine
{
    public sealed partial class RectTransformUtility
    {
        /// <summary>
        /// Maps screen points into a rect by casting a ray at its plane; without a camera the ray
        /// starts at the screen point 100 units back on z, and a parallel ray or a plane behind it
        /// gives false.
        /// </summary>
        RectTransformUtility()
        {
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
                return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 screenPoint = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(screenPoint.x, screenPoint.y);
        }

        // Casts the screen point into the rect's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin;
            Vector3 direction;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
                direction = Vector3.forward;
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
                origin = ray.origin;
                direction = ray.direction;
            }
            Vector3 normal = rect.rotation * Vector3.back;
            float denominator = Vector3.Dot(direction, normal);
            if (Mathf.Abs(denominator) < 1e-6f)
                return false;
            float distance = Vector3.Dot(rect.position - origin, normal) / denominator;
            if (distance < 0)
                return false;
            worldPoint = origin + direction * distance;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint))
                return false;
            Vector3 local = rect.InverseTransformPoint(worldPoint);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 localPoint;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint))
                return false;
            Rect r = rect.rect;
            return localPoint.x >= r.x && localPoint.x <= r.x + r.width
                && localPoint.y >= r.y && localPoint.y <= r.y + r.height;
        }
    }
}
