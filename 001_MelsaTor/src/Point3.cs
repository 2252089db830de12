/*
 * Holds three integers that can be read as fields or by position, with component-wise adding,
 * subtracting and comparing, and a Vector3f conversion for float geometry.
 */
using System;

namespace MelsaTor
{
    /// <summary>
    /// A 3D point of integers, such as a voxel index.
    /// </summary>
    [Serializable]
    public struct Point3
    {
        public int x;
        public int y;
        public int z;

        public static readonly Point3 ZERO = new Point3(0, 0, 0);

        public Point3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public int this[int i]
        {
            // Any index other than 0 or 1 reaches z, so p[2] and p[5] both read z and no index is
            // rejected.
            get { return i == 0 ? x : i == 1 ? y : z; }
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }

        /// <summary>
        /// Each int becomes a float, which is exact only up to 2^24 in magnitude.
        /// </summary>
        public Vector3f Vector3f { get { return new Vector3f(x, y, z); } }

        public static Point3 operator +(Point3 a, Point3 b) { return new Point3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Point3 operator -(Point3 a, Point3 b) { return new Point3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static bool operator ==(Point3 a, Point3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Point3 a, Point3 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Point3 && this == (Point3)obj; }
        /// <summary>
        /// Folds in x, then y, then z with the multiplier 397: (1, 0, 0) gives 157609 and (0, 0, 1)
        /// gives 1.
        /// </summary>
        public override int GetHashCode() { return (x * 397 ^ y) * 397 ^ z; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }
}
