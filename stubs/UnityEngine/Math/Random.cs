// Stands in for Unity: UnityEngine.Random, the global random number source.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // Inclusive of 0 and 1.
        public static float value => rng.Next(0, 0x1000001) / (float)0x1000000;

        // minInclusive..maxExclusive; a reversed range gives (max, min] like Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return (int)(minInclusive + rng.NextInt64((long)maxExclusive - minInclusive));
            }
            if (minInclusive > maxExclusive)
            {
                return (int)(minInclusive - rng.NextInt64((long)minInclusive - maxExclusive));
            }
            return minInclusive;
        }

        // Both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }
    }
}
