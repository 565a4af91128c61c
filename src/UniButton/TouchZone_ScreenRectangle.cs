/*
 * Tests screen points against a pixel rectangle that a ScreenRectangle computes for the given
 * camera. The same rectangle is drawn as a gizmo.
 */
using UnityEngine;


namespace UniButton
{
  [AddComponentMenu ("UniButton/Input/Touch/TouchZone/TouchZone_ScreenRectangle")]
  public class TouchZone_ScreenRectangle : TouchZoneBase
  {
    public ScreenRectangle screenRectangle;
    public Color          gizmoColor = Color.red;


    protected override bool _ContainsScreenPoint(Vector2 a_f2ScreenPoint, Camera a_rCamera)
    {
      Rect cRect = GetScreenRectangle (a_rCamera);

      return (cRect.Contains (a_f2ScreenPoint));
    }

    protected override void DisplayGizmos (Camera a_rCamera)
    {
      GizmoUtility.DrawScreenRectangleGizmo (GetScreenRectangle (a_rCamera), gizmoColor, a_rCamera);
    }


    #region Private methods

    private Rect GetScreenRectangle (Camera a_rCamera)
    {
      // Without a ScreenRectangle the rectangle has zero size, and Rect.Contains needs x below
      // xMax, so no point matches.
      if (screenRectangle == null)
	return new Rect (0.0f, 0.0f, 0.0f, 0.0f);
      // Return empty rectangle

      return screenRectangle.GetScreenRectangleInPixel (a_rCamera);
    }

    #endregion
  }
}
