// Stand-in for Unity's UnityEngine.Mathf (engine absent here).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Float helpers that wrap System.Math with casts; Clamp01 and Lerp clamp the same way Unity's
    /// do.
    /// </summary>
    public static class Mathf
    {
        internal const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        internal const float Rad2Deg = 180f / PI;
        internal static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Atan(float f) { return (float)Math.Atan(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Log(float f) { return (float)Math.Log(f); }
        public static float Log10(float f) { return (float)Math.Log10(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

        // t is clamped to [0, 1].
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }
}
