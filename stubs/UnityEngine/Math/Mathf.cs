/*
 * Stand-in for Unity's Mathf: float maths helpers (constants, rounding,
 * clamping and interpolation) built on System.Math.
 */
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        internal const float Deg2Rad = PI / 180f;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Ceil(float f)
        {
            return (float)Math.Ceiling(f);
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        // Math.Round rounds half to even, as Unity does.
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }

        internal static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        internal static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }

        internal static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        internal static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        internal static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        internal static int Max(int a, int b)
        {
            return a > b ? a : b;
        }
    }
}
