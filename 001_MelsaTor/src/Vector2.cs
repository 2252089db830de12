/*
 * Provides 2D vector arithmetic on doubles: dot and cross products, lengths, distances,
 * normalisation, scalar and component-wise operators, and conversions to Point2 and System.Drawing
 * types. Every operator returns a new value, and only Normalize changes a vector in place.
 * Equality is exact, and the hash is kept consistent with it.
 */
using System;

namespace MelsaTor
{
    /// <summary>
    /// A 2D vector or point of doubles.
    /// </summary>
    [Serializable]
    public struct Vector2
    {
        public double X;
        public double Y;

        public static readonly Vector2 ZERO = new Vector2(0, 0);
        public static readonly Vector2 UNIT_X = new Vector2(1, 0);
        public static readonly Vector2 UNIT_Y = new Vector2(0, 1);

        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }
        public Vector2(System.Drawing.Size size) : this(size.Width, size.Height) { }
        public Vector2(Point2 p) : this(p.X, p.Y) { }

        public double Dot(Vector2 v) { return X * v.X + Y * v.Y; }
        /// <summary>
        /// The z component of the 3D cross product of this and v.
        /// </summary>
        public double CrossProduct(Vector2 v) { return X * v.Y - Y * v.X; }
        /// <summary>
        /// The squared forms skip the square root, which is enough for comparing distances, as the
        /// nearest-point searches do.
        /// </summary>
        public double LengthSq() { return X * X + Y * Y; }
        public double Length() { return Math.Sqrt(LengthSq()); }
        public double DistanceSq(Vector2 v) { return (this - v).LengthSq(); }
        public double Distance(Vector2 v) { return (this - v).Length(); }
        public static double DistanceSq(Vector2 a, Vector2 b) { return a.DistanceSq(b); }
        public static double Distance(Vector2 a, Vector2 b) { return a.Distance(b); }

        /// <summary>
        /// A zero vector is left unchanged rather than divided by zero; otherwise (3, 4) becomes
        /// (0.6, 0.8).
        /// </summary>
        public void Normalize()
        {
            double length = Length();
            if (length > 0)
            {
                X /= length;
                Y /= length;
            }
        }
        public Vector2 NormalizedCopy()
        {
            // Copying the struct first leaves this vector unchanged.
            Vector2 v = this;
            v.Normalize();
            return v;
        }

        /// <summary>
        /// The nearest integer point.
        /// </summary>
        public Point2 Point2 { get { return new Point2((int)Math.Round(X), (int)Math.Round(Y)); } }
        /// <summary>
        /// Math.Round rounds halves to even by default, here and in Point2 and Size, so 2.5 becomes
        /// 2 and 3.5 becomes 4.
        /// </summary>
        public System.Drawing.Point DrawingPoint { get { return new System.Drawing.Point((int)Math.Round(X), (int)Math.Round(Y)); } }
        /// <summary>
        /// Narrowing to float keeps about seven significant digits.
        /// </summary>
        public System.Drawing.PointF DrawingPointF { get { return new System.Drawing.PointF((float)X, (float)Y); } }
        public System.Drawing.Size Size { get { return new System.Drawing.Size((int)Math.Round(X), (int)Math.Round(Y)); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, double s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator *(double s, Vector2 a) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, double s) { return new Vector2(a.X / s, a.Y / s); }
        /// <summary>
        /// Component-wise product and quotient.
        /// </summary>
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
        /// <summary>
        /// A zero component in b gives an infinity or NaN in that component, as double division
        /// does.
        /// </summary>
        public static Vector2 operator /(Vector2 a, Vector2 b) { return new Vector2(a.X / b.X, a.Y / b.Y); }
        /// <summary>
        /// The comparison is exact, so two results that differ only in the last bit are unequal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
        /// <summary>
        /// Adding 0.0 turns -0.0 into +0.0, so the two zeros, which == treats as equal, also hash
        /// alike.
        /// </summary>
        public override int GetHashCode() { return (X + 0.0).GetHashCode() * 397 ^ (Y + 0.0).GetHashCode(); }
        public override string ToString() { return "(" + X + ", " + Y + ")"; }
    }
}
