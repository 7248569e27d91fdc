// Stand-in for Unity's engine: Random (seedable xorshift128 random numbers).
namespace UnityEngine
{
    public static class Random
    {
        // Fixed default seed so that runs repeat (Unity seeds from the clock instead).
        private const int DefaultSeed = 0;

        private static uint x;
        private static uint y;
        private static uint z;
        private static uint w;

        static Random()
        {
            InitState(DefaultSeed);
        }

        public static void InitState(int seed)
        {
            // Same seeding as Unity: each word from the previous through the Mersenne Twister multiplier.
            x = (uint)seed;
            y = unchecked(x * 1812433253u + 1u);
            z = unchecked(y * 1812433253u + 1u);
            w = unchecked(z * 1812433253u + 1u);
        }

        private static uint NextUInt()
        {
            uint t = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
            return w;
        }

        // [0, 1], both ends included.
        private static float NextFloat()
        {
            return (NextUInt() & 0x007FFFFFu) * (1f / 8388607f);
        }

        public static float value
        {
            get { return NextFloat(); }
        }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = NextFloat();
            return t * minInclusive + (1f - t) * maxInclusive;
        }

        // Max excluded; returns min when min == max; when max < min the result lies in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                uint dif = unchecked((uint)(maxExclusive - minInclusive));
                return unchecked(minInclusive + (int)(NextUInt() % dif));
            }
            if (minInclusive > maxExclusive)
            {
                uint dif = unchecked((uint)(minInclusive - maxExclusive));
                return unchecked(minInclusive - (int)(NextUInt() % dif));
            }
            return minInclusive;
        }
    }
}
