/*
 * Delegates hit testing and world-space projection to a RectangleShape, optionally inverting the
 * hit test.
 */
using UnityEngine;


namespace UniButton
{
  [AddComponentMenu ("UniButton/Input/Touch/TouchZone/TouchZone_RectangleShape")]
  public class TouchZone_RectangleShape : TouchZoneBase
  {
    public RectangleShape rectangleShape;
    public bool invertZone;


    /// <summary>
    /// Uses the zone's own GetCamera() rather than a caller-supplied camera, and returns false when
    /// the shape cannot project the point.
    /// </summary>
    public bool Project(Vector2 a_f2ScreenPoint, out Vector3 projectionInWorldSpace)
    {
      return rectangleShape.Project(GetCamera(), a_f2ScreenPoint, out projectionInWorldSpace);
    }

    protected override bool _ContainsScreenPoint(Vector2 a_f2ScreenPoint, Camera a_rCamera)
    {
      bool overlapping_point = rectangleShape.Contains(a_rCamera, a_f2ScreenPoint);
      return invertZone ? !overlapping_point : overlapping_point;
    }
  }
}
