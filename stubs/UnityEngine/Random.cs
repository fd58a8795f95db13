// Stand-in of the Unity engine: Random, a xorshift128 generator seeded by the driver (Engine.RandomSeed) so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        private static uint s_X, s_Y, s_Z, s_W;
        private static readonly object s_Lock = new object();

        static Random()
        {
            Seed(Engine.RandomSeed);
        }

        /// <summary>
        /// Unity seeds through the public Random.InitState; this stub has no such method, so only
        /// this assembly can reseed, through Seed.
        /// </summary>
        internal static void Seed(int seed)
        {
            lock (s_Lock)
            {
                s_X = (uint)seed;
                s_Y = s_X * 1812433253u + 1u;
                s_Z = s_Y * 1812433253u + 1u;
                s_W = s_Z * 1812433253u + 1u;
            }
        }

        private static uint Next()
        {
            lock (s_Lock)
            {
                uint t = s_X ^ (s_X << 11);
                s_X = s_Y;
                s_Y = s_Z;
                s_Z = s_W;
                s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
                return s_W;
            }
        }

        public static float value => (Next() & 0x7FFFFFu) / 8388607f;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return min + (int)(Next() % (uint)(max - min));
        }
    }
}
