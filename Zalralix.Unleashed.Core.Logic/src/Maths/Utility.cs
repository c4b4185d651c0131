using System;

namespace Zalralix.Maths
{
    /// <summary>
    /// Angle helpers; angles are in radians unless the name says degrees.
    /// </summary>
    public static class Utility
    {
        public const float PI = (float)Math.PI;

        /// <summary>
        /// Arc cosine, with the argument clamped to [-1, 1] so rounding never gives NaN.
        /// </summary>
        public static float ACos(float value)
        {
            return (float)Math.Acos(Math.Max(-1f, Math.Min(1f, value)));
        }

        public static float RadiansToDegrees(float radians)
        {
            return radians * 180f / PI;
        }

        public static float DegreesToRadians(float degrees)
        {
            return degrees * PI / 180f;
        }
    }
}
