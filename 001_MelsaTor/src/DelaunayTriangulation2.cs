using System;
using System.Collections.Generic;

namespace MelsaTor
{
    /// <summary>
    /// Delaunay triangulation of a set of 2D points.
    /// </summary>
    public static class DelaunayTriangulation2
    {
        /// <summary>
        /// The Delaunay triangles of the points, each a polygon of one closed counter-clockwise
        /// contour; none when the points are collinear. Where several points lie on one empty
        /// circle, one triangulation of them is chosen.
        /// </summary>
        public static List<Polygon> Triangulate(List<Vector2> points)
        {
            BoundingBox2 box = new BoundingBox2();
            foreach (Vector2 p in points)
                box.AddPoint(p);
            double size = Math.Max(box.Side.X, box.Side.Y);
            double flat = 1e-12 * size * size, onCircle = 1e-10 * Math.Pow(size, 4);

            // Every triangle whose circumcircle holds no point inside is a Delaunay triangle.
            List<Vector2[]> chosen = new List<Vector2[]>();
            int n = points.Count;
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                    for (int k = j + 1; k < n; k++)
                    {
                        Vector2 a = points[i], b = points[j], c = points[k];
                        double orientation = (b - a).CrossProduct(c - a);
                        if (Math.Abs(orientation) <= flat)
                            continue;
                        if (orientation < 0)
                        {
                            b = points[k];
                            c = points[j];
                        }
                        bool empty = true;
                        for (int m = 0; m < n && empty; m++)
                            empty = m == i || m == j || m == k || InCircle(a, b, c, points[m]) <= onCircle;
                        Vector2[] triangle = { a, b, c };
                        // Cocircular points give overlapping candidates; the first that fit are kept.
                        if (empty && !chosen.Exists(t => Overlap(t, triangle)))
                            chosen.Add(triangle);
                    }

            List<Polygon> result = new List<Polygon>();
            foreach (Vector2[] t in chosen)
            {
                Polygon polygon = new Polygon();
                Contour2 contour = polygon.CreateContour();
                foreach (Vector2 p in t)
                    contour.AddVertex(p);
                contour.Closed = true;
                result.Add(polygon);
            }
            return result;
        }

        /// <summary>
        /// Positive when d is inside the circle through the counter-clockwise a, b, c.
        /// </summary>
        static double InCircle(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            Vector2 ad = a - d, bd = b - d, cd = c - d;
            return ad.LengthSq() * bd.CrossProduct(cd) - bd.LengthSq() * ad.CrossProduct(cd) + cd.LengthSq() * ad.CrossProduct(bd);
        }

        static double Side(Vector2 a, Vector2 b, Vector2 p)
        {
            return (b - a).CrossProduct(p - a);
        }

        static bool StrictlyInside(Vector2[] t, Vector2 p)
        {
            return Side(t[0], t[1], p) > 0 && Side(t[1], t[2], p) > 0 && Side(t[2], t[0], p) > 0;
        }

        /// <summary>
        /// Whether two counter-clockwise triangles share interior points.
        /// </summary>
        static bool Overlap(Vector2[] s, Vector2[] t)
        {
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector2 a = s[i], b = s[(i + 1) % 3], c = t[j], d = t[(j + 1) % 3];
                    if (Side(a, b, c) * Side(a, b, d) < 0 && Side(c, d, a) * Side(c, d, b) < 0)
                        return true;
                }
            return StrictlyInside(s, (t[0] + t[1] + t[2]) / 3) || StrictlyInside(t, (s[0] + s[1] + s[2]) / 3);
        }
    }
}
