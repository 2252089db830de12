/*
 * A double-precision 3D point or direction with dot and cross products, lengths, distances,
 * normalization and component-wise arithmetic. Each operation returns a new value. Length and
 * Distance build on LengthSq, which is the vector's dot product with itself. Equality compares
 * components exactly, and ZERO and the unit axes are shared constants.
 */
using System;

namespace MelsaTor
{
    /// <summary>
    /// A 3D vector or point of doubles.
    /// </summary>
    [Serializable]
    public struct Vector3
    {
        public double X;
        public double Y;
        public double Z;

        public static readonly Vector3 ZERO = new Vector3(0, 0, 0);
        public static readonly Vector3 UNIT_X = new Vector3(1, 0, 0);
        public static readonly Vector3 UNIT_Y = new Vector3(0, 1, 0);
        public static readonly Vector3 UNIT_Z = new Vector3(0, 0, 1);

        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
        public Vector3(Vector2 v, double z) : this(v.X, v.Y, z) { }

        /// <summary>
        /// Drops Z; the constructor above that takes a Vector2 and a z goes the other way.
        /// </summary>
        public Vector2 Vector2 { get { return new Vector2(X, Y); } }

        public static bool IsNan(Vector3 v) { return double.IsNaN(v.X) || double.IsNaN(v.Y) || double.IsNaN(v.Z); }

        public double Dot(Vector3 v) { return X * v.X + Y * v.Y + Z * v.Z; }
        /// <summary>
        /// Right-handed: UNIT_X cross UNIT_Y gives (0*0 - 0*1, 0*0 - 1*0, 1*1 - 0*0) = (0, 0, 1),
        /// which is UNIT_Z. Swapping the operands negates the result.
        /// </summary>
        public Vector3 CrossProduct(Vector3 v) { return new Vector3(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X); }
        public double LengthSq() { return Dot(this); }
        public double Length() { return Math.Sqrt(LengthSq()); }
        /// <summary>
        /// Comparing squared distances skips the square root when only the order of distances
        /// matters.
        /// </summary>
        public double DistanceSq(Vector3 v) { return (this - v).LengthSq(); }
        public double Distance(Vector3 v) { return (this - v).Length(); }
        /// <summary>
        /// A zero-length vector, or one whose length is NaN, fails length &gt; 0 and comes back
        /// unchanged rather than being divided by zero. Example: (3, 0, 4) has length 5 and becomes
        /// (0.6, 0, 0.8).
        /// </summary>
        public Vector3 NormalizedCopy()
        {
            double length = Length();
            return length > 0 ? this / length : this;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
        public static Vector3 operator *(Vector3 a, double s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
        public static Vector3 operator *(double s, Vector3 a) { return a * s; }
        public static Vector3 operator /(Vector3 a, double s) { return new Vector3(a.X / s, a.Y / s, a.Z / s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector3 && this == (Vector3)obj; }
        /// <summary>
        /// Adding 0.0 maps -0.0 to +0.0, so vectors that == treats as equal also hash equally.
        /// Multiplying by 397 before each XOR makes the order of X, Y and Z matter.
        /// </summary>
        public override int GetHashCode() { return ((X + 0.0).GetHashCode() * 397 ^ (Y + 0.0).GetHashCode()) * 397 ^ (Z + 0.0).GetHashCode(); }
        public override string ToString() { return "(" + X + ", " + Y + ", " + Z + ")"; }
    }
}
