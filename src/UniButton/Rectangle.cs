/*
 * Holds a centre and size in a transform's local XY plane; both the hit test and the gizmo turn
 * them into four world corners through that transform, and the hit test checks a screen point
 * against those as a convex shape.
 */
using System;
using UnityEngine;

namespace UniButton
{
    /// <summary>
    /// A rectangle in the local XY plane of the transform it is used with.
    /// </summary>
    [Serializable]
    public class Rectangle
    {
        public Vector2 center = Vector2.zero;
        public Vector2 size = Vector2.one;

        public bool Contains(Transform a_rTransform, Camera a_rCamera, Vector2 a_f2ScreenPoint)
        {
            // A null transform throws here before the camera is checked; a null camera gives
            // false.
            return Space2DUtility.ConvexContainsScreenPoint(a_rCamera, GetWorldCorners(a_rTransform), a_f2ScreenPoint);
        }

        public void DisplayLinesGizmos(Transform a_rTransform, Color a_rColor)
        {
            GizmoUtility.DrawLineLoop(GetWorldCorners(a_rTransform), a_rColor);
        }

        private Vector3[] GetWorldCorners(Transform a_rTransform)
        {
            // Half extents: the default 1×1 size at centre 0 gives corners at ±0.5.
            Vector2 f2Half = size * 0.5f;
            return new Vector3[]
            {
                a_rTransform.TransformPoint(new Vector3(center.x - f2Half.x, center.y - f2Half.y, 0.0f)),
                a_rTransform.TransformPoint(new Vector3(center.x - f2Half.x, center.y + f2Half.y, 0.0f)),
                a_rTransform.TransformPoint(new Vector3(center.x + f2Half.x, center.y + f2Half.y, 0.0f)),
                a_rTransform.TransformPoint(new Vector3(center.x + f2Half.x, center.y - f2Half.y, 0.0f)),
            };
        }
    }
}
