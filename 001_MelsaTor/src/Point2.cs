/*
 * Holds a pair of integers with exact, component-wise arithmetic and equality, and converts to
 * Vector2 for real-valued work.
 */
using System;

namespace MelsaTor
{
    /// <summary>
    /// A 2D point of integers, such as an index of a grid.
    /// </summary>
    [Serializable]
    public struct Point2
    {
        public int X;
        public int Y;

        public Point2(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The conversion is exact, since every int fits in a double.
        /// </summary>
        public Vector2 Vector2 { get { return new Vector2(X, Y); } }

        public static Point2 operator +(Point2 a, Point2 b) { return new Point2(a.X + b.X, a.Y + b.Y); }
        public static Point2 operator -(Point2 a, Point2 b) { return new Point2(a.X - b.X, a.Y - b.Y); }
        public static Point2 operator -(Point2 a) { return new Point2(-a.X, -a.Y); }
        public static bool operator ==(Point2 a, Point2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Point2 a, Point2 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Point2 && this == (Point2)obj; }
        /// <summary>
        /// Multiplying X by 397 makes swapped coordinates usually hash differently: (1, 0) hashes
        /// to 397 and (0, 1) to 1.
        /// </summary>
        public override int GetHashCode() { return X * 397 ^ Y; }
        public override string ToString() { return "(" + X + ", " + Y + ")"; }
    }
}
