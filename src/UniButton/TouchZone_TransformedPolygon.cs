using UnityEngine;
using UniUtilities;


namespace UniButton
{
  [AddComponentMenu ("UniButton/Input/Touch/TouchZone/TouchZone_TransformedPolygon")]
  public class TouchZone_TransformedPolygon : TouchZoneBase
  {
    // A polygon with its parent transform
    public Polygon2DWithTransform polygon = new Polygon2DWithTransform (EPolygonPrimitive.Square);
    // Gizmo color of the polygon
    public Color                  gizmoColor = Color.red;


    #region TouchZone implementation

    // Check if the screen point is inside the polygon
    protected override bool _ContainsScreenPoint(Vector2 a_f2ScreenPoint, Camera a_rCamera)
    {
      // The hit test treats the polygon as convex.
      return polygon.ContainsAsConvex (a_f2ScreenPoint, a_rCamera);
    }

    // Display the Polygon Gizmo
    protected override void DisplayGizmos (Camera a_rCamera)
    {
      // The gizmo is skipped while no polygon is assigned.
      if (polygon != null)
	polygon.DisplayLinesGizmos (gizmoColor);
    }

    #endregion
  }
}
