/*
 * Reads and writes one component of a Vector3 chosen by an axis enum or by an integer index cast
 * to that enum.
 */
using UnityEngine;


namespace UniUtilities
{
  public static class _3DSpaceUtility
  {
    public const int mc_i3DSpaceAxisCount = 3;


    /// <summary>
    /// The integer is cast directly to E3DSpaceAxis, and a value matching no case reads as 0.
    /// </summary>
    public static float GetAxisValue (Vector3 a_f3Vector, int a_iAxisIndex)
    {
      return GetAxisValue (a_f3Vector, (E3DSpaceAxis)a_iAxisIndex);
    }

    public static float GetAxisValue (Vector3 a_f3Vector, E3DSpaceAxis a_eAxis)
    {
      switch (a_eAxis)
	{
	case E3DSpaceAxis.X: return (a_f3Vector.x);
	case E3DSpaceAxis.Y: return (a_f3Vector.y);
	case E3DSpaceAxis.Z: return (a_f3Vector.z);

	// Any axis other than X, Y or Z yields 0 rather than throwing.
	default:
	return (0.0f);
	}
    }

    public static void SetAxisValue (ref Vector3 a_f3Vector, int a_iAxisIndex, float a_fValue)
    {
      SetAxisValue (ref a_f3Vector, (E3DSpaceAxis)a_iAxisIndex, a_fValue);
    }

    /// <summary>
    /// The vector is passed by ref so the caller's copy changes; an unmatched axis leaves it as it
    /// was.
    /// </summary>
    public static void SetAxisValue (ref Vector3 a_f3Vector, E3DSpaceAxis a_eAxis, float a_fValue)
    {
      switch (a_eAxis)
	{
	case E3DSpaceAxis.X: a_f3Vector.x = a_fValue; break;
	case E3DSpaceAxis.Y: a_f3Vector.y = a_fValue; break;
	case E3DSpaceAxis.Z: a_f3Vector.z = a_fValue; break;
	}
    }
  }
}
