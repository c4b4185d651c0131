/*
 * Represents rotations as w, x, y, z and builds them from an angle and axis or from a rotation
 * matrix. Two quaternions combine by the Hamilton product; spherical interpolation blends between
 * them, and the product with a vector rotates it. The float and Real fields convert freely, so
 * plain floats can be passed to the constructor.
 */
using System;

namespace Zalralix.Maths
{
    /// <summary>
    /// A rotation quaternion.
    /// </summary>
    public struct Quaternion
    {
        public float w;
        public float x;
        public float y;
        public float z;

        public static readonly Quaternion Identity = new Quaternion(1, 0, 0, 0);

        public Quaternion(Real w, Real x, Real y, Real z)
        {
            this.w = w;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Quaternion FromAngleAxis(float angle, Vector3 axis)
        {
            // axis is a copy, so the caller's vector is not changed. A zero axis stays zero, which
            // gives (cos(angle/2), 0, 0, 0).
            axis.Normalize();
            float s = (float)Math.Sin(angle / 2);
            return new Quaternion((float)Math.Cos(angle / 2), axis.x * s, axis.y * s, axis.z * s);
        }

        /// <summary>
        /// Picks the largest of the trace and the three diagonal entries so that s stays well away
        /// from zero. For the identity, the trace is 3, s is 4 and w is 1.
        /// </summary>
        public static Quaternion FromRotationMatrix_Static(Matrix3 m)
        {
            Quaternion q = new Quaternion();
            float trace = m[0, 0] + m[1, 1] + m[2, 2];
            if (trace > 0)
            {
                float s = (float)Math.Sqrt(trace + 1) * 2;
                q.w = s / 4;
                q.x = (m[2, 1] - m[1, 2]) / s;
                q.y = (m[0, 2] - m[2, 0]) / s;
                q.z = (m[1, 0] - m[0, 1]) / s;
            }
            else if (m[0, 0] > m[1, 1] && m[0, 0] > m[2, 2])
            {
                float s = (float)Math.Sqrt(1 + m[0, 0] - m[1, 1] - m[2, 2]) * 2;
                q.w = (m[2, 1] - m[1, 2]) / s;
                q.x = s / 4;
                q.y = (m[0, 1] + m[1, 0]) / s;
                q.z = (m[0, 2] + m[2, 0]) / s;
            }
            else if (m[1, 1] > m[2, 2])
            {
                float s = (float)Math.Sqrt(1 + m[1, 1] - m[0, 0] - m[2, 2]) * 2;
                q.w = (m[0, 2] - m[2, 0]) / s;
                q.x = (m[0, 1] + m[1, 0]) / s;
                q.y = s / 4;
                q.z = (m[1, 2] + m[2, 1]) / s;
            }
            else
            {
                float s = (float)Math.Sqrt(1 + m[2, 2] - m[0, 0] - m[1, 1]) * 2;
                q.w = (m[1, 0] - m[0, 1]) / s;
                q.x = (m[0, 2] + m[2, 0]) / s;
                q.y = (m[1, 2] + m[2, 1]) / s;
                q.z = s / 4;
            }
            return q;
        }

        /// <summary>
        /// Spherical interpolation from a (t = 0) to b (t = 1), along the shorter arc when asked.
        /// </summary>
        public static Quaternion Slerp(float t, Quaternion a, Quaternion b, bool useShortestPath)
        {
            float cos = a.w * b.w + a.x * b.x + a.y * b.y + a.z * b.z;
            // q and -q are the same rotation; flipping b when the dot product is negative takes
            // the shorter arc.
            if (cos < 0 && useShortestPath)
            {
                cos = -cos;
                b = new Quaternion(-b.w, -b.x, -b.y, -b.z);
            }
            float wa = 1 - t, wb = t;
            // When the quaternions are nearly parallel, sin(angle) is close to zero, so the linear
            // weights 1 - t and t are used instead. The result is not renormalised.
            if (Math.Abs(cos) < 0.9999f)
            {
                float angle = (float)Math.Acos(cos);
                float sin = (float)Math.Sin(angle);
                wa = (float)Math.Sin((1 - t) * angle) / sin;
                wb = (float)Math.Sin(t * angle) / sin;
            }
            return new Quaternion(wa * a.w + wb * b.w, wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z);
        }

        public Vector3 XAxis { get { return this * Vector3.UnitX; } }
        public Vector3 YAxis { get { return this * Vector3.UnitY; } }
        public Vector3 ZAxis { get { return this * Vector3.UnitZ; } }

        /// <summary>
        /// With this order, a * b applied to a vector rotates by b first and then by a.
        /// </summary>
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z,
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x);
        }

        /// <summary>
        /// Computes v + 2w(u×v) + 2u×(u×v), which equals rotation by q when q has unit length.
        /// </summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 uv = u.Cross(v);
            Vector3 uuv = u.Cross(uv);
            return v + (uv * q.w + uuv) * 2f;
        }
    }
}
