/*
 * Treats a screen point as inside this zone when it lies within a RectTransform, optionally
 * inverted.
 */
using UnityEngine;


namespace UniButton
{
  [AddComponentMenu ("UniButton/Input/Touch/TouchZone/TouchZone_RectTransform")]
  public class TouchZone_RectTransform : TouchZoneBase
  {
    public RectTransform rectTransform;
    public bool invertZone;


    protected override bool _ContainsScreenPoint(Vector2 screenPoint, Camera camera)
    {
      // With invertZone set, every point outside the rectangle counts as inside the zone.
      bool overlapping_point = RectTransformUtility.RectangleContainsScreenPoint(rectTransform, screenPoint, camera);
      return invertZone ? !overlapping_point : overlapping_point;
    }
  }
}
