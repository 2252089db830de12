/*
 * Builds and combines 4x4 transforms stored in a double array read as m[row, column], acting on
 * column vectors. The axis constructor fills the upper-left 3x3 by columns and sets m[3, 3], and
 * the rotation factories build on it. TranslationMatrix starts from a fresh IDENTITY and writes
 * the last column. Products compose right to left, so (a * b) * v applies b first and then a.
 * Points are multiplied with an implied w of 1, and 2D points are lifted to z = 0.
 */
using System;

namespace MelsaTor
{
    /// <summary>
    /// A 4x4 matrix of doubles that acts on column vectors: m[row, column].
    /// </summary>
    [Serializable]
    public class Matrix4x4
    {
        public double[,] m = new double[4, 4];

        /// <summary>
        /// Builds a new matrix on each read, so TranslationMatrix can write into it without
        /// changing later identities.
        /// </summary>
        public static Matrix4x4 IDENTITY { get { return new Matrix4x4(Vector3.UNIT_X, Vector3.UNIT_Y, Vector3.UNIT_Z); } }

        public Matrix4x4() { }

        /// <summary>
        /// The rotation whose columns are the three axes.
        /// </summary>
        public Matrix4x4(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
        {
            Vector3[] axes = { xAxis, yAxis, zAxis };
            for (int c = 0; c < 3; c++)
            {
                m[0, c] = axes[c].X;
                m[1, c] = axes[c].Y;
                m[2, c] = axes[c].Z;
            }
            // The new array is all zeros, so this one cell completes the homogeneous row and
            // leaves the translation column at zero.
            m[3, 3] = 1;
        }

        public Matrix4x4(Matrix4x4 r)
        {
            // Cloning the array keeps later edits to either matrix from reaching the other.
            m = (double[,])r.m.Clone();
        }

        public double this[int row, int column]
        {
            get { return m[row, column]; }
            set { m[row, column] = value; }
        }

        public Matrix4x4 Transpose
        {
            get
            {
                Matrix4x4 t = new Matrix4x4();
                for (int r = 0; r < 4; r++)
                    for (int c = 0; c < 4; c++)
                        t.m[r, c] = m[c, r];
                return t;
            }
        }

        public static Matrix4x4 RotationMatrixX(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            // With angle π/2, c is 0 and s is 1, so the Y axis (0, 1, 0) maps to (0, 0, 1).
            return new Matrix4x4(Vector3.UNIT_X, new Vector3(0, c, s), new Vector3(0, -s, c));
        }

        public static Matrix4x4 RotationMatrixY(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Matrix4x4(new Vector3(c, 0, -s), Vector3.UNIT_Y, new Vector3(s, 0, c));
        }

        public static Matrix4x4 TranslationMatrix(Vector3 offset)
        {
            Matrix4x4 t = IDENTITY;
            t.m[0, 3] = offset.X;
            t.m[1, 3] = offset.Y;
            t.m[2, 3] = offset.Z;
            return t;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            // Each cell starts at zero, so summing over k gives the row-by-column product.
            Matrix4x4 p = new Matrix4x4();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    for (int k = 0; k < 4; k++)
                        p.m[r, c] += a.m[r, k] * b.m[k, c];
            return p;
        }

        /// <summary>
        /// Transforms a point (w = 1), so a translation moves it.
        /// </summary>
        public static Vector3 operator *(Matrix4x4 a, Vector3 v)
        {
            // Row 3 is ignored, so no perspective divide happens, and the fourth column adds the
            // translation.
            return new Vector3(
                a.m[0, 0] * v.X + a.m[0, 1] * v.Y + a.m[0, 2] * v.Z + a.m[0, 3],
                a.m[1, 0] * v.X + a.m[1, 1] * v.Y + a.m[1, 2] * v.Z + a.m[1, 3],
                a.m[2, 0] * v.X + a.m[2, 1] * v.Y + a.m[2, 2] * v.Z + a.m[2, 3]);
        }

        public static Vector2 operator *(Matrix4x4 a, Vector2 v)
        {
            return (a * new Vector3(v, 0)).Vector2;
        }
    }
}
