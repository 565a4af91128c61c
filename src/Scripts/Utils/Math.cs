/*
 * Holds 2D geometry helpers working on x and y, where a Line is read as y = k·x + a, or as a
 * vertical line at line.x when that is non-zero. Also provides a rotation, a distance and a
 * three-point Bézier curve.
 */
using UnityEngine;

namespace Scripts.Utils
{
public class Math {

    /// <summary>
    /// å¤æ­ä¸¤ä¸ªç¹æ¯å¦å¨çº¿æ®µåä¸æ¹
    /// </summary>
    /// <param name="point1"></param>
    /// <param name="point2"></param>
    /// <param name="line"></param>
    /// <returns></returns>
    public static bool IsTwoPointInSameSide(Vector3 point1, Vector3 point2, Line line)
    {
        // Each value is the point's signed offset from the line; a point exactly on the line gives
        // 0 and makes the result false.
        float y1 = point1.y - line.k * point1.x - line.a;
        float y2 = point2.y - line.k * point2.x - line.a;

        if ((y1 > 0 && y2 > 0) ||
            (y1 < 0 && y2 < 0))
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// è®¡ç®æä¸ªç¹æ¯å¦å¨çº¿æ®µåä¸ä¾§
    /// </summary>
    /// <param name="point"></param>
    /// <param name="line"></param>
    /// <returns></returns>
    public static bool IsInLineRightSide(Vector3 point, Line line)
    {
        // Handles a slope just below zero on a non-vertical line: on or below the line counts as
        // true.
        if (line.k < 0 && line.k > -0.001f && line.x.Equals(0))
        {
            return point.y - line.k * point.x - line.a <= 0;
        }
        else if (false == line.x.Equals(0))
        {
            return point.x < line.x;
        }
        else
        {
            // For _angle in [90, 180), on or below the line counts; otherwise only strictly above
            // does.
            if(line._angle >= 90 && line._angle < 180)
                return point.y - line.k * point.x - line.a <= 0;
            else
                return point.y - line.k * point.x - line.a > 0;
        }
    }

    /// <summary>
    /// Rotates about the z axis by angle in radians and keeps z; (1,0,0) turned by π/2 gives
    /// (0,1,0).
    /// </summary>
    public static Vector3 RotateAngle(Vector3 point, float angle)
    {
        return new Vector3(point.x * Mathf.Cos(angle) - point.y * Mathf.Sin(angle), point.y * Mathf.Cos(angle) + point.x * Mathf.Sin(angle), point.z);
    }

    public static float Distance(Vector3 point1, Vector3 point2)
    {
        return Mathf.Sqrt((point1.x - point2.x) * (point1.x - point2.x) 
            + (point1.y - point2.y) * (point1.y - point2.y) + (point1.z - point2.z) *  (point1.z - point2.z) );
    }

    /// <summary>
    /// Evaluates (1−t)²·p0 + 2(1−t)t·p1 + t²·p2; t = 0 gives p0, t = 1 gives p2, and t = 0.5 gives
    /// 0.25·p0 + 0.5·p1 + 0.25·p2.
    /// </summary>
    public static Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        //åæ¹
        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;

        Vector3 p = uu * p0;//ç¬¬ä¸é¡¹
        p += 2 * u * t * p1;//ç¬¬äºé¡¹
        p += tt * p2;//ç¬¬ä¸é¡¹

        return p;
    }
}
}
