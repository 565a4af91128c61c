using System;
using UnityEngine;
using UniUtilities;


namespace UniButton
{
  [AddComponentMenu ("UniButton/Input/Touch/TouchZone/TouchZone_TransformedRectangle")]
  public class TouchZone_TransformedRectangle : TouchZoneBase
  {
    // Rectangle zone
    public Rectangle rectangle;
    // Gizmo color of the rectangle
    public Color     gizmoColor = Color.red;


    #region TouchZone implementation

    // Check if the screen point is inside the rectangle
    protected override bool _ContainsScreenPoint(Vector2 a_f2ScreenPoint, Camera a_rCamera)
    {
      // The rectangle is placed by this component's own transform, so moving or scaling the object
      // moves the hit area.
      return rectangle.Contains (transform, a_rCamera, a_f2ScreenPoint);
    }

    // Display the Rectangle Gizmo
    protected override void DisplayGizmos (Camera a_rCamera)
    {
      // Drawn with the same transform as the hit test, so the gizmo matches it.
      if (rectangle != null)
	rectangle.DisplayLinesGizmos (transform, gizmoColor);
    }

    #endregion
  }
}
