using UnityEngine;

namespace UniButton
{
    /// <summary>
    /// A rectangle of the given size centred on this object, in its local XY plane.
    /// </summary>
    [AddComponentMenu("UniButton/Input/Touch/Shape/RectangleShape")]
    public class RectangleShape : MonoBehaviour
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// Projects a screen point onto the rectangle's plane, inside the rectangle or not. False
        /// when the plane is behind the camera or along the view ray.
        /// </summary>
        public bool Project(Camera a_rCamera, Vector2 a_f2ScreenPoint, out Vector3 a_f3ProjectionInWorldSpace)
        {
            return Space2DUtility.ProjectScreenPointOnPlane(a_rCamera, a_f2ScreenPoint, transform.position, transform.forward, out a_f3ProjectionInWorldSpace);
        }

        public bool Contains(Camera a_rCamera, Vector2 a_f2ScreenPoint)
        {
            Vector2 f2Half = size * 0.5f;
            Vector3[] f3Corners = new Vector3[]
            {
                transform.TransformPoint(new Vector3(-f2Half.x, -f2Half.y, 0.0f)),
                transform.TransformPoint(new Vector3(-f2Half.x, f2Half.y, 0.0f)),
                transform.TransformPoint(new Vector3(f2Half.x, f2Half.y, 0.0f)),
                transform.TransformPoint(new Vector3(f2Half.x, -f2Half.y, 0.0f)),
            };
            return Space2DUtility.ConvexContainsScreenPoint(a_rCamera, f3Corners, a_f2ScreenPoint);
        }
    }
}
