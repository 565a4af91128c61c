// Stands in for UnityEngine.Random: a seedable generator; StandIn.Reset re-seeds it with a fixed
// seed so runs repeat.
namespace UnityEngine
{
    public partial class Random
    {
        static System.Random s_Rng = new System.Random(StandIn.DefaultSeed);

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        /// <summary>min inclusive, max exclusive (min if max &lt;= min).</summary>
        public static int Range(int min, int max) { return max > min ? s_Rng.Next(min, max) : min; }

        /// <summary>min and max inclusive.</summary>
        public static float Range(float min, float max) { return min + (max - min) * (float)(s_Rng.Next(0, 16777217) / 16777216.0); }
    }
}
