namespace Scripts.Utils
{
    /// <summary>
    /// A line y = k·x + a, or the vertical line at x when x is not 0; _angle is its direction in
    /// degrees.
    /// </summary>
    public class Line
    {
        public float k;
        public float a;
        public float x;
        public float _angle;
    }
}
