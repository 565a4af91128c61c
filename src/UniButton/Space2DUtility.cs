using UnityEngine;

namespace UniButton
{
    /// <summary>
    /// Screen to world projections shared by the touch zones.
    /// </summary>
    public static class Space2DUtility
    {
        /// <summary>
        /// Projects a screen point onto the plane of a 2D object (the world XY plane at the
        /// object's z). False without a camera or when the plane is behind or along the view ray.
        /// </summary>
        public static bool ProjectScreenPointOn2DObjectInWorldSpace(Transform a_rTransform, Camera a_rCamera, Vector2 a_f2ScreenPoint, out Vector2 a_f2WorldPoint)
        {
            Vector3 f3WorldPoint;
            bool bProjected = ProjectScreenPointOnPlane(a_rCamera, a_f2ScreenPoint, a_rTransform.position, Vector3.forward, out f3WorldPoint);
            a_f2WorldPoint = new Vector2(f3WorldPoint.x, f3WorldPoint.y);
            return bProjected;
        }

        internal static bool ProjectScreenPointOnPlane(Camera a_rCamera, Vector2 a_f2ScreenPoint, Vector3 a_f3PlanePoint, Vector3 a_f3PlaneNormal, out Vector3 a_f3WorldPoint)
        {
            a_f3WorldPoint = Vector3.zero;
            if (a_rCamera == null)
            {
                return false;
            }
            Ray rRay = a_rCamera.ScreenPointToRay(new Vector3(a_f2ScreenPoint.x, a_f2ScreenPoint.y, 0.0f));
            float fAlong = Vector3.Dot(rRay.direction, a_f3PlaneNormal);
            if (Mathf.Abs(fAlong) < 1e-6f)
            {
                return false;
            }
            float fDistance = Vector3.Dot(a_f3PlanePoint - rRay.origin, a_f3PlaneNormal) / fAlong;
            if (fDistance < 0.0f)
            {
                return false;
            }
            a_f3WorldPoint = rRay.origin + rRay.direction * fDistance;
            return true;
        }

        /// <summary>
        /// Whether a screen point lies inside the convex polygon the world points make on screen.
        /// A polygon reaching behind the camera contains nothing.
        /// </summary>
        internal static bool ConvexContainsScreenPoint(Camera a_rCamera, Vector3[] a_f3WorldPoints, Vector2 a_f2ScreenPoint)
        {
            if (a_rCamera == null || a_f3WorldPoints == null || a_f3WorldPoints.Length < 3)
            {
                return false;
            }
            bool bLeft = false;
            bool bRight = false;
            Vector3 f3Previous = a_rCamera.WorldToScreenPoint(a_f3WorldPoints[a_f3WorldPoints.Length - 1]);
            for (int i = 0; i < a_f3WorldPoints.Length; i++)
            {
                Vector3 f3Current = a_rCamera.WorldToScreenPoint(a_f3WorldPoints[i]);
                if (f3Current.z < 0.0f)
                {
                    return false;
                }
                // The point is inside when it is on the same side of every edge, whatever the
                // winding.
                float fCross = (f3Current.x - f3Previous.x) * (a_f2ScreenPoint.y - f3Previous.y) - (f3Current.y - f3Previous.y) * (a_f2ScreenPoint.x - f3Previous.x);
                if (fCross > 0.0f)
                {
                    bLeft = true;
                }
                else if (fCross < 0.0f)
                {
                    bRight = true;
                }
                if (bLeft && bRight)
                {
                    return false;
                }
                f3Previous = f3Current;
            }
            return true;
        }
    }
}
