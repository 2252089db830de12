namespace MelsaTor
{
    /// <summary>
    /// An axis-aligned 2D box grown by the points added to it; empty until the first point.
    /// </summary>
    public class BoundingBox2
    {
        public Vector2 min = new Vector2(double.PositiveInfinity, double.PositiveInfinity);
        public Vector2 max = new Vector2(double.NegativeInfinity, double.NegativeInfinity);

        public void AddPoint(Vector2 p)
        {
            if (p.X < min.X) min.X = p.X;
            if (p.Y < min.Y) min.Y = p.Y;
            if (p.X > max.X) max.X = p.X;
            if (p.Y > max.Y) max.Y = p.Y;
        }

        /// <summary>
        /// The width and height.
        /// </summary>
        public Vector2 Side { get { return max - min; } }

        /// <summary>
        /// The four corners in order round the box, starting at min.
        /// </summary>
        public Vector2[] Corners
        {
            get { return new[] { min, new Vector2(max.X, min.Y), max, new Vector2(min.X, max.Y) }; }
        }
    }
}
