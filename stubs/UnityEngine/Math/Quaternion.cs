/*
 * Stand-in for Unity's Quaternion: a rotation stored as (x, y, z, w).
 * Public: identity and AngleAxis. Internal helpers (composition, rotating
 * a vector, inverse) serve the rest of the stand-in.
 */
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        internal Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        // Rotation of angle degrees about axis (normalised here); a zero axis gives identity.
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float length = axis.magnitude;
            if (length < 1e-6f)
            {
                return identity;
            }
            double half = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(half) / length;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        // Conjugate over the squared norm; a zero quaternion stays zero.
        internal static Quaternion Inverse(Quaternion q)
        {
            float normSq = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (normSq == 0f)
            {
                return q;
            }
            return new Quaternion(-q.x / normSq, -q.y / normSq, -q.z / normSq, q.w / normSq);
        }

        // Unit-length copy of q; a zero quaternion (the default value) becomes identity.
        internal static Quaternion Normalized(Quaternion q)
        {
            float norm = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (norm < 1e-12f)
            {
                return identity;
            }
            return new Quaternion(q.x / norm, q.y / norm, q.z / norm, q.w / norm);
        }

        // Composition (Hamilton product): Multiply(a, b) applies b first, then a.
        // (C# operators cannot be internal, so these are named methods.)
        internal static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        // Rotates v by q (q taken as unit length).
        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }
}
