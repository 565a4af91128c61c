/*
 * Names the three axes 0 to 2, the indexes of Vector3's x, y and z.
 */
namespace UniUtilities
{
  public enum E3DSpaceAxis
  {
    X = 0,
    Y = 1,
    Z = 2
  }
}
