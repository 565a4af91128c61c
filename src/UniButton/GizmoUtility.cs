/*
 * Draws closed gizmo outlines in a colour: a pixel rectangle is first turned into four world
 * points just past the camera's near plane, and any point list is joined back to its start.
 */
using UnityEngine;

namespace UniButton
{
    public static class GizmoUtility
    {
        /// <summary>
        /// Outlines a screen rectangle (pixels) just in front of the camera's near plane.
        /// </summary>
        public static void DrawScreenRectangleGizmo(Rect a_rRectangle, Color a_rColor, Camera a_rCamera)
        {
            if (a_rCamera == null)
            {
                return;
            }
            // 1% past the near plane, so the lines lie inside the camera's depth range; a near
            // plane of 0.3 gives 0.303.
            float fDepth = a_rCamera.nearClipPlane * 1.01f;
            Vector3[] f3Corners = new Vector3[]
            {
                a_rCamera.ScreenToWorldPoint(new Vector3(a_rRectangle.xMin, a_rRectangle.yMin, fDepth)),
                a_rCamera.ScreenToWorldPoint(new Vector3(a_rRectangle.xMin, a_rRectangle.yMax, fDepth)),
                a_rCamera.ScreenToWorldPoint(new Vector3(a_rRectangle.xMax, a_rRectangle.yMax, fDepth)),
                a_rCamera.ScreenToWorldPoint(new Vector3(a_rRectangle.xMax, a_rRectangle.yMin, fDepth)),
            };
            DrawLineLoop(f3Corners, a_rColor);
        }

        internal static void DrawLineLoop(Vector3[] a_f3Points, Color a_rColor)
        {
            if (a_f3Points == null || a_f3Points.Length < 2)
            {
                return;
            }
            Gizmos.color = a_rColor;
            for (int i = 0; i < a_f3Points.Length; i++)
            {
                // The modulo closes the loop: with four points, i = 3 draws back to point 0.
                Gizmos.DrawLine(a_f3Points[i], a_f3Points[(i + 1) % a_f3Points.Length]);
            }
        }
    }
}
