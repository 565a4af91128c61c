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
            return new Rectangle { size = size }.Contains(transform, a_rCamera, a_f2ScreenPoint);
        }
    }
}
