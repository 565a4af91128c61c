/*
 * Holds game tuning values as mutable static fields that any code can change.
 */
namespace Scripts.Utils
{
    /// <summary>
    /// å¸¸éç±?
    /// </summary>
    public class Constant
    {
        public static int SKIN_COST = 200;
        public static float SCALE_FACTOR = 1.4222f;
        public static int[] SKIN_PROBABILITY = { 6, 3, 1, 1 };
    }
}
