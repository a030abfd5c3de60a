// Stand-in for UnityEngine.Random (Unity engine): global pseudo-random numbers (int range max exclusive, float range inclusive).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        // The host's reset starts the numbers over from a fixed seed, so that a run can be repeated.
        internal static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        public static float value => s_Random.Next(0x1000001) / (float)0x1000000;

        // In [min, max]; the order of min and max does not matter.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // In [min, max); returns min when min == max, and a value in (max, min] when max < min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return minInclusive + s_Random.Next(maxExclusive - minInclusive);
            }
            if (maxExclusive < minInclusive)
            {
                return minInclusive - s_Random.Next(minInclusive - maxExclusive);
            }
            return minInclusive;
        }
    }
}
