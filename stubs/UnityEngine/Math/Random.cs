// Stand-in for Unity's engine: Random (seedable xorshift128 random numbers).
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            public int s0;
            public int s1;
            public int s2;
            public int s3;
        }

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

        public static State state
        {
            get
            {
                State s;
                s.s0 = unchecked((int)x);
                s.s1 = unchecked((int)y);
                s.s2 = unchecked((int)z);
                s.s3 = unchecked((int)w);
                return s;
            }
            set
            {
                x = unchecked((uint)value.s0);
                y = unchecked((uint)value.s1);
                z = unchecked((uint)value.s2);
                w = unchecked((uint)value.s3);
                if ((x | y | z | w) == 0u)
                {
                    InitState(DefaultSeed);
                }
            }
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

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI);
                float radius = (float)Math.Sqrt(Range(0f, 1f));
                return new Vector2((float)Math.Cos(angle) * radius, (float)Math.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get { return RandomUnitVector(); }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v = RandomUnitVector();
                return v * (float)Math.Pow(NextFloat(), 1.0 / 3.0);
            }
        }

        public static Quaternion rotation
        {
            get
            {
                Quaternion q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                return q.normalized;
            }
        }

        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = NextFloat();
                double u2 = NextFloat() * 2.0 * Math.PI;
                double u3 = NextFloat() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3))).normalized;
            }
        }

        public static Color ColorHSV()
        {
            return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            float alpha = Mathf.Lerp(alphaMin, alphaMax, value);
            Color c = HsvToRgb(h, s, v);
            c.a = alpha;
            return c;
        }

        private static Color HsvToRgb(float h, float s, float v)
        {
            if (s == 0f)
            {
                return new Color(v, v, v, 1f);
            }
            float hh = (h - (float)Math.Floor(h)) * 6f;
            int sector = (int)Math.Floor(hh);
            float f = hh - sector;
            float p = v * (1f - s);
            float q = v * (1f - s * f);
            float t = v * (1f - s * (1f - f));
            switch (sector)
            {
                case 0: return new Color(v, t, p, 1f);
                case 1: return new Color(q, v, p, 1f);
                case 2: return new Color(p, v, t, 1f);
                case 3: return new Color(p, q, v, 1f);
                case 4: return new Color(t, p, v, 1f);
                default: return new Color(v, p, q, 1f);
            }
        }

        private static Vector3 RandomUnitVector()
        {
            float zc = Range(-1f, 1f);
            float angle = Range(0f, 2f * Mathf.PI);
            float r = (float)Math.Sqrt(1f - zc * zc);
            return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), zc);
        }
    }
}
