/*
 * A float 2D vector value type with component-wise addition and subtraction, scaling by a float on
 * either side, division by a float, and exact component equality. Each operator builds a new value
 * and leaves its operands unchanged; ZERO is a shared origin.
 */
using System;

namespace MelsaTor
{
    /// <summary>
    /// A 2D vector of floats, such as a texture coordinate.
    /// </summary>
    [Serializable]
    public struct Vector2f
    {
        public float X;
        public float Y;

        public static readonly Vector2f ZERO = new Vector2f(0, 0);

        public Vector2f(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2f operator +(Vector2f a, Vector2f b) { return new Vector2f(a.X + b.X, a.Y + b.Y); }
        public static Vector2f operator -(Vector2f a, Vector2f b) { return new Vector2f(a.X - b.X, a.Y - b.Y); }
        public static Vector2f operator *(Vector2f a, float s) { return new Vector2f(a.X * s, a.Y * s); }
        public static Vector2f operator *(float s, Vector2f a) { return a * s; }
        public static Vector2f operator /(Vector2f a, float s) { return new Vector2f(a.X / s, a.Y / s); }
        public static bool operator ==(Vector2f a, Vector2f b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2f a, Vector2f b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector2f && this == (Vector2f)obj; }
        /// <summary>
        /// Adding 0f turns -0 into +0, so two vectors that == calls equal, one holding -0 and the
        /// other 0, also get the same hash. Multiplying X's hash by 397 before the XOR makes
        /// component order matter, so (1, 2) and (2, 1) usually hash differently.
        /// </summary>
        public override int GetHashCode() { return (X + 0f).GetHashCode() * 397 ^ (Y + 0f).GetHashCode(); }

        public override string ToString() { return "(" + X + ", " + Y + ")"; }
    }
}
