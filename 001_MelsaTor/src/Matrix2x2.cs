using System;

namespace MelsaTor
{
    /// <summary>
    /// A 2x2 matrix of doubles that acts on column vectors.
    /// </summary>
    [Serializable]
    public class Matrix2x2
    {
        public double m00, m01, m10, m11;

        public Matrix2x2(double m00, double m01, double m10, double m11)
        {
            this.m00 = m00;
            this.m01 = m01;
            this.m10 = m10;
            this.m11 = m11;
        }

        /// <summary>
        /// Rotation by angle radians, counter-clockwise when Y points up.
        /// </summary>
        public static Matrix2x2 RotationMatrix(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Matrix2x2(c, -s, s, c);
        }

        public static Matrix2x2 ScaleMatrix(double x, double y)
        {
            return new Matrix2x2(x, 0, 0, y);
        }

        public static Vector2 operator *(Matrix2x2 a, Vector2 v)
        {
            return new Vector2(a.m00 * v.X + a.m01 * v.Y, a.m10 * v.X + a.m11 * v.Y);
        }
    }
}
