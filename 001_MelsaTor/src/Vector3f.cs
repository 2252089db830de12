/*
 * A single-precision 3D vector with dot and cross products, lengths, distances, normalization,
 * arithmetic by scalars and by vectors, an indexer, and DistinctFrom. The lower-case fields hold
 * the data. The X, Y, Z properties and the indexer read and write those same fields, so a change
 * made through any one of them shows through all of them. Length and Distance take the square root
 * in double and cast the result back to float.
 */
using System;

namespace MelsaTor
{
    /// <summary>
    /// A 3D vector or point of floats. The fields x, y, z and the properties X, Y, Z are the same values.
    /// </summary>
    [Serializable]
    public struct Vector3f
    {
        public float x;
        public float y;
        public float z;

        public static readonly Vector3f ZERO = new Vector3f(0, 0, 0);
        public static readonly Vector3f UNIT_X = new Vector3f(1, 0, 0);
        public static readonly Vector3f UNIT_Y = new Vector3f(0, 1, 0);
        public static readonly Vector3f UNIT_Z = new Vector3f(0, 0, 1);

        public Vector3f(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
        public float Z { get { return z; } set { z = value; } }

        /// <summary>
        /// Index 0 is x and 1 is y. Every other index, negative or above 2, reads and writes z
        /// without throwing.
        /// </summary>
        public float this[int i]
        {
            get { return i == 0 ? x : i == 1 ? y : z; }
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }

        public float Dot(Vector3f v) { return x * v.x + y * v.y + z * v.z; }
        /// <summary>
        /// Same right-handed rule as Vector3: UNIT_X cross UNIT_Y is UNIT_Z.
        /// </summary>
        public Vector3f CrossProduct(Vector3f v) { return new Vector3f(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x); }
        public float LengthSq() { return Dot(this); }
        public float Length() { return (float)Math.Sqrt(LengthSq()); }
        public float DistanceSq(Vector3f v) { return (this - v).LengthSq(); }
        public float Distance(Vector3f v) { return (this - v).Length(); }
        /// <summary>
        /// Returns the vector unchanged when its length is zero or NaN. Example: (0, 3, 4) has
        /// length 5 and becomes (0, 0.6, 0.8).
        /// </summary>
        public Vector3f NormalizedCopy()
        {
            float length = Length();
            return length > 0 ? this / length : this;
        }
        /// <summary>
        /// Whether v differs from this in any component.
        /// </summary>
        public bool DistinctFrom(Vector3f v) { return this != v; }

        public static Vector3f operator +(Vector3f a, Vector3f b) { return new Vector3f(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3f operator -(Vector3f a, Vector3f b) { return new Vector3f(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3f operator -(Vector3f a) { return new Vector3f(-a.x, -a.y, -a.z); }
        public static Vector3f operator *(Vector3f a, float s) { return new Vector3f(a.x * s, a.y * s, a.z * s); }
        public static Vector3f operator *(float s, Vector3f a) { return a * s; }
        public static Vector3f operator /(Vector3f a, float s) { return new Vector3f(a.x / s, a.y / s, a.z / s); }
        /// <summary>
        /// Component-wise product and quotient.
        /// </summary>
        public static Vector3f operator *(Vector3f a, Vector3f b) { return new Vector3f(a.x * b.x, a.y * b.y, a.z * b.z); }
        /// <summary>
        /// Follows float division: a zero component of b yields infinity, or NaN when a's matching
        /// component is also zero.
        /// </summary>
        public static Vector3f operator /(Vector3f a, Vector3f b) { return new Vector3f(a.x / b.x, a.y / b.y, a.z / b.z); }
        public static bool operator ==(Vector3f a, Vector3f b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3f a, Vector3f b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector3f && this == (Vector3f)obj; }
        /// <summary>
        /// Adding 0f maps -0 to +0 so == and the hash agree. Multiplying by 397 before each XOR
        /// makes (1, 2, 3) and (3, 2, 1) hash differently in general.
        /// </summary>
        public override int GetHashCode() { return ((x + 0f).GetHashCode() * 397 ^ (y + 0f).GetHashCode()) * 397 ^ (z + 0f).GetHashCode(); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }
}
