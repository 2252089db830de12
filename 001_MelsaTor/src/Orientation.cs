using System;

namespace MelsaTor
{
    /// <summary>
    /// A rotation of the view. Equal orientations have equal matrices, compared to nine decimals.
    /// </summary>
    [Serializable]
    public class Orientation
    {
        Matrix4x4 matrix;

        public static Orientation IDENTITY { get { return new Orientation(Matrix4x4.IDENTITY); } }

        public Orientation() : this(Matrix4x4.IDENTITY) { }
        public Orientation(Matrix4x4 matrix)
        {
            this.matrix = new Matrix4x4(matrix);
        }
        public Orientation(Orientation o) : this(o.matrix) { }

        public Matrix4x4 MatrixForm { get { return new Matrix4x4(matrix); } }

        /// <summary>
        /// The view axis: the third column of the matrix.
        /// </summary>
        public Vector3 Z { get { return new Vector3(matrix.m[0, 2], matrix.m[1, 2], matrix.m[2, 2]); } }

        /// <summary>
        /// For a matrix RotationMatrixX(a) * RotationMatrixY(b), X is a (-π/2..π/2) and Y is b (-π..π).
        /// </summary>
        public Vector3 RotationAngles
        {
            get { return new Vector3(Math.Atan2(matrix.m[2, 1], matrix.m[1, 1]), Math.Atan2(matrix.m[0, 2], matrix.m[0, 0]), 0); }
        }

        long Rounded(int r, int c)
        {
            return (long)Math.Round(matrix.m[r, c] * 1e9);
        }

        public static bool operator ==(Orientation a, Orientation b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    if (a.Rounded(r, c) != b.Rounded(r, c))
                        return false;
            return true;
        }
        public static bool operator !=(Orientation a, Orientation b) { return !(a == b); }

        public override bool Equals(object obj) { return this == (obj as Orientation); }
        public override int GetHashCode()
        {
            long hash = 17;
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    hash = hash * 31 + Rounded(r, c);
            return hash.GetHashCode();
        }
    }
}
