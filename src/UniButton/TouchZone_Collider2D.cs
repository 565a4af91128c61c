/*
 * Decides whether a screen point falls inside a 2D collider. The point is first projected onto the
 * collider's transform in world space, then tested with OverlapPoint, and the result can be
 * inverted.
 */
using UnityEngine;


namespace UniButton
{
  [AddComponentMenu ("UniButton/Input/Touch/TouchZone/TouchZone_Collider2D")]
  public class TouchZone_Collider2D : TouchZoneBase
  {
    public Collider2D collider2DComponent;
    public bool invertZone;


    protected override bool _ContainsScreenPoint(Vector2 a_f2ScreenPoint, Camera a_rCamera)
    {
      Vector2 f2CheckedPoint = default(Vector2);
      // If the projection fails the result is false, even with invertZone set.
      if (Space2DUtility.ProjectScreenPointOn2DObjectInWorldSpace(collider2DComponent.transform, a_rCamera, a_f2ScreenPoint, out f2CheckedPoint))
	{
	  bool overlapping_point = collider2DComponent.OverlapPoint(f2CheckedPoint);
	  return invertZone ? !overlapping_point : overlapping_point;
	}

      return false;
    }
  }
}
