/*
 * Holds three float components with the usual arithmetic. Normalize changes the vector in place,
 * so it affects only the copy it is called on. The * operator between two vectors multiplies
 * component by component; it is not a dot or cross product. Equality compares the components
 * exactly, without tolerance. The hash mixes the three component hashes with shifts.
 */
using System;

namespace Zalralix.Maths
{
    /// <summary>
    /// A three dimensional vector.
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static readonly Vector3 Zero = new Vector3(0, 0, 0);
        public static readonly Vector3 UnitX = new Vector3(1, 0, 0);
        public static readonly Vector3 UnitY = new Vector3(0, 1, 0);
        public static readonly Vector3 UnitZ = new Vector3(0, 0, 1);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float LengthSquared { get { return x * x + y * y + z * z; } }

        public float Length { get { return (float)Math.Sqrt(LengthSquared); } }

        /// <summary>
        /// Scales this vector to unit length and returns its former length. A zero vector stays zero.
        /// </summary>
        public float Normalize()
        {
            float length = Length;
            // Lengths of 1e-08 or less are left undivided, so a zero vector never produces NaN;
            // the former length is returned either way.
            if (length > 1e-08f)
            {
                x /= length;
                y /= length;
                z /= length;
            }
            return length;
        }

        public float Dot(Vector3 v)
        {
            return x * v.x + y * v.y + z * v.z;
        }

        public Vector3 Cross(Vector3 v)
        {
            return new Vector3(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.x * s, a.y * s, a.z * s); }
        public static Vector3 operator *(float s, Vector3 a) { return a * s; }
        /// <summary>
        /// Component-wise product; for example, (1, 2, 3) * (2, 2, 2) is (2, 4, 6).
        /// </summary>
        public static Vector3 operator *(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 operator /(Vector3 a, float s) { return new Vector3(a.x / s, a.y / s, a.z / s); }
        /// <summary>
        /// Exact float comparison, so values differing only by rounding compare unequal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector3 && this == (Vector3)obj; }
        /// <summary>
        /// Shifting the y and z hashes makes swapped components, such as (1, 2, 0) and (2, 1, 0),
        /// hash differently in most cases.
        /// </summary>
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
        public override string ToString() { return string.Format("({0}, {1}, {2})", x, y, z); }
    }
}
