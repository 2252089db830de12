using System;

namespace MelsaTor
{
    /// <summary>
    /// A 2D line segment from a to b.
    /// </summary>
    public class LineSegment2
    {
        public Vector2 a, b;

        public LineSegment2(Vector2 a, Vector2 b)
        {
            this.a = a;
            this.b = b;
        }

        public bool HasEndpoint(Vector2 p)
        {
            return p == a || p == b;
        }

        /// <summary>
        /// Whether p lies on the segment, up to rounding error.
        /// </summary>
        public bool ContainsPoint(Vector2 p)
        {
            return NearestPointOnSegment(p).Distance(p) <= 1e-9 * Math.Max(1, a.Distance(b));
        }

        /// <summary>
        /// Where p projects onto the line through a and b: 0 at a, 1 at b.
        /// </summary>
        public double GetFraction(Vector2 p)
        {
            Vector2 d = b - a;
            return (p - a).Dot(d) / d.LengthSq();
        }

        public Vector2 NearestPointOnSegment(Vector2 p)
        {
            Vector2 d = b - a;
            if (d.LengthSq() == 0)
                return a;
            return a + d * Math.Max(0, Math.Min(1, (p - a).Dot(d) / d.LengthSq()));
        }

        /// <summary>
        /// Whether the line crosses the segment (ends included), and where; false when parallel.
        /// </summary>
        public bool Intersects(Line2 line, out Vector2 intersection)
        {
            intersection = Vector2.ZERO;
            Vector2 d = b - a;
            double denom = d.CrossProduct(line.direction);
            if (denom == 0)
                return false;
            double t = (line.point - a).CrossProduct(line.direction) / denom;
            if (t < 0 || t > 1)
                return false;
            intersection = a + d * t;
            return true;
        }
    }
}
