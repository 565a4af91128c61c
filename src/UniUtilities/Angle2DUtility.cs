using UnityEngine;


namespace UniUtilities
{
  /// <summary>
  /// Directions in the XY plane as angles in degrees, counterclockwise from +X.
  /// </summary>
  public static class Angle2DUtility
  {
    public static float Angle (Vector2 a_f2Direction)
    {
      return Mathf.Atan2 (a_f2Direction.y, a_f2Direction.x) * Mathf.Rad2Deg;
    }

    public static Vector2 VectorFromAngle (float a_fAngle)
    {
      float fRadians = a_fAngle * Mathf.Deg2Rad;
      return new Vector2 (Mathf.Cos (fRadians), Mathf.Sin (fRadians));
    }
  }
}
