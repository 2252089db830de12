using System;

namespace MelsaTor
{
    /// <summary>
    /// A 4x4 matrix of floats that acts on column vectors: m[row, column].
    /// </summary>
    [Serializable]
    public class Matrix4x4f
    {
        public float[,] m = new float[4, 4];

        public Matrix4x4f() { }

        /// <summary>
        /// The rotation whose columns are the three axes.
        /// </summary>
        public Matrix4x4f(Vector3f xAxis, Vector3f yAxis, Vector3f zAxis)
        {
            Vector3f[] axes = { xAxis, yAxis, zAxis };
            for (int c = 0; c < 3; c++)
                for (int r = 0; r < 3; r++)
                    m[r, c] = axes[c][r];
            m[3, 3] = 1;
        }

        public Matrix4x4f Transpose
        {
            get
            {
                Matrix4x4f t = new Matrix4x4f();
                for (int r = 0; r < 4; r++)
                    for (int c = 0; c < 4; c++)
                        t.m[r, c] = m[c, r];
                return t;
            }
        }

        /// <summary>
        /// Transforms a point (w = 1), so a translation moves it.
        /// </summary>
        public static Vector3f operator *(Matrix4x4f a, Vector3f v)
        {
            Vector3f p = Vector3f.ZERO;
            for (int r = 0; r < 3; r++)
                p[r] = a.m[r, 0] * v.x + a.m[r, 1] * v.y + a.m[r, 2] * v.z + a.m[r, 3];
            return p;
        }
    }
}
