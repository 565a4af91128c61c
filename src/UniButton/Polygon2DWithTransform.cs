using System;
using UnityEngine;

namespace UniButton
{
    /// <summary>
    /// A polygon in the local XY plane of a transform (in world space when no transform is set).
    /// </summary>
    [Serializable]
    public class Polygon2DWithTransform
    {
        public Transform transform;
        public Vector2[] vertices;

        public Polygon2DWithTransform(EPolygonPrimitive a_ePrimitive)
        {
            switch (a_ePrimitive)
            {
            case EPolygonPrimitive.Square:
                // A unit square centred on the transform.
                vertices = new Vector2[]
                {
                    new Vector2(-0.5f, -0.5f),
                    new Vector2(-0.5f, 0.5f),
                    new Vector2(0.5f, 0.5f),
                    new Vector2(0.5f, -0.5f),
                };
                break;
            }
        }

        /// <summary>
        /// Treats the polygon as convex (a concave one misses some of its inner points).
        /// </summary>
        public bool ContainsAsConvex(Vector2 a_f2ScreenPoint, Camera a_rCamera)
        {
            return Space2DUtility.ConvexContainsScreenPoint(a_rCamera, GetWorldVertices(), a_f2ScreenPoint);
        }

        public void DisplayLinesGizmos(Color a_rColor)
        {
            GizmoUtility.DrawLineLoop(GetWorldVertices(), a_rColor);
        }

        private Vector3[] GetWorldVertices()
        {
            if (vertices == null)
            {
                return null;
            }
            Vector3[] f3Points = new Vector3[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 f3Local = new Vector3(vertices[i].x, vertices[i].y, 0.0f);
                f3Points[i] = transform != null ? transform.TransformPoint(f3Local) : f3Local;
            }
            return f3Points;
        }
    }
}
