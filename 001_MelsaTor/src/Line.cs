namespace MelsaTor
{
    /// <summary>
    /// An infinite 3D line through start along direction n (n need not be unit length).
    /// </summary>
    public class Line
    {
        public Vector3 start;
        public Vector3 n;

        public Line(Vector3 start, Vector3 n)
        {
            this.start = start;
            this.n = n;
        }

        /// <summary>
        /// The orthogonal projection of p onto the line.
        /// </summary>
        public Vector3 NearestPointOnLine(Vector3 p)
        {
            return start + n * ((p - start).Dot(n) / n.LengthSq());
        }
    }
}
