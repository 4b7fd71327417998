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
    }
}
