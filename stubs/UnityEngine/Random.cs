// Stand-in for Unity's UnityEngine.Random (engine absent here).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        // Reseeds the generator, so a host or test gets a repeatable sequence.
        public static void InitState(int seed)
        {
            s_Rng = new System.Random(seed);
        }

        // In [0, 1], both ends included.
        internal static float value
        {
            get { return (float)(s_Rng.NextInt64(0, (long)int.MaxValue + 1) / (double)int.MaxValue); }
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // The maximum is excluded; with max < min the result lies in (max, min]; min when equal.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + s_Rng.NextInt64((long)max - min));
            }
            if (min > max)
            {
                return (int)(min - s_Rng.NextInt64((long)min - max));
            }
            return min;
        }
    }
}
