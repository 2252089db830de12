using System;
using MelsaTor;

namespace Utils
{
    /// <summary>
    /// An angle in radians.
    /// </summary>
    public class Angle
    {
        public double radians;

        public Angle(double radians)
        {
            this.radians = radians;
        }

        /// <summary>
        /// v rotated counter-clockwise by this angle.
        /// </summary>
        public Vector2 RotateVector(Vector2 v)
        {
            return Matrix2x2.RotationMatrix(radians) * v;
        }
    }
}
