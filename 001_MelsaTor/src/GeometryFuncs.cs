using System;

namespace MelsaTor
{
    /// <summary>
    /// Intersection and containment tests between lines, segments, planes, triangles and quads.
    /// </summary>
    public static class GeometryFuncs
    {
        /// <summary>
        /// Intersects the infinite line start + t·dir with the plane through planeOrigin with normal
        /// planeNormal. Returns false (and point ZERO) when the line is parallel to the plane.
        /// </summary>
        public static bool PlaneLineIntersection(Vector3 planeOrigin, Vector3 planeNormal, Vector3 start, Vector3 dir, out Vector3 point)
        {
            double denom = planeNormal.Dot(dir);
            if (Math.Abs(denom) <= 1e-9 * planeNormal.Length() * dir.Length())
            {
                point = Vector3.ZERO;
                return false;
            }
            point = start + dir * (planeNormal.Dot(planeOrigin - start) / denom);
            return true;
        }

        public static bool PlaneLineIntersection(Vector3f planeOrigin, Vector3f planeNormal, Vector3f start, Vector3f dir, out Vector3f point)
        {
            float denom = planeNormal.Dot(dir);
            if (Math.Abs(denom) <= 1e-6f * planeNormal.Length() * dir.Length())
            {
                point = Vector3f.ZERO;
                return false;
            }
            point = start + dir * (planeNormal.Dot(planeOrigin - start) / denom);
            return true;
        }

        /// <summary>
        /// Intersects segment p0-p1 with triangle v0 v1 v2 (edges included). Returns 1 with the
        /// point when the segment crosses the triangle at one point, 0 when it does not, -1 when the
        /// triangle is degenerate and 2 when the segment lies in the triangle's plane.
        /// </summary>
        public static int LineSegmentTriangleIntersection(Vector3f p0, Vector3f p1, Vector3f v0, Vector3f v1, Vector3f v2, out Vector3f intersection)
        {
            intersection = Vector3f.ZERO;
            Vector3f u = v1 - v0, v = v2 - v0;
            Vector3f n = u.CrossProduct(v);
            if (n.LengthSq() == 0)
                return -1;
            n = n.NormalizedCopy();
            Vector3f dir = p1 - p0;
            float a = -n.Dot(p0 - v0); // signed distance from p0 to the plane, along -n
            float b = n.Dot(dir);
            if (Math.Abs(b) <= 1e-6f * dir.Length())
                return Math.Abs(a) <= 1e-5f ? 2 : 0;
            float r = a / b;
            if (r < 0 || r > 1)
                return 0;
            Vector3f p = p0 + dir * r;
            // Barycentric coordinates of p in the triangle.
            Vector3f w = p - v0;
            float uu = u.Dot(u), uv = u.Dot(v), vv = v.Dot(v), wu = w.Dot(u), wv = w.Dot(v);
            float d = uv * uv - uu * vv;
            float s = (uv * wv - vv * wu) / d;
            if (s < 0 || s > 1)
                return 0;
            float t = (uv * wu - uu * wv) / d;
            if (t < 0 || s + t > 1)
                return 0;
            intersection = p;
            return 1;
        }

        /// <summary>
        /// Intersects segment a-b with the axis-aligned quad spanned by bounds, which is flat along
        /// the axis where the unit offset axis is nonzero. Returns false when the segment does not
        /// cross the quad's plane inside the quad, or runs parallel to it.
        /// </summary>
        public static bool LineSegmentFaceTest(Vector3f a, Vector3f b, BoundingBox3f bounds, Point3 axis, out Vector3f intersection)
        {
            intersection = Vector3f.ZERO;
            int k = axis.x != 0 ? 0 : axis.y != 0 ? 1 : 2;
            float plane = (bounds.min[k] + bounds.max[k]) / 2;
            float along = b[k] - a[k];
            if (along == 0)
                return false;
            float t = (plane - a[k]) / along;
            if (t < 0 || t > 1)
                return false;
            Vector3f p = a + (b - a) * t;
            p[k] = plane;
            for (int i = 0; i < 3; i++)
                if (i != k && (p[i] < bounds.min[i] || p[i] > bounds.max[i]))
                    return false;
            intersection = p;
            return true;
        }

        /// <summary>
        /// Whether p lies inside triangle a b c or on its edges, whichever way it is wound.
        /// </summary>
        public static bool TriangleContainsPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
        {
            double d1 = (b - a).CrossProduct(p - a);
            double d2 = (c - b).CrossProduct(p - b);
            double d3 = (a - c).CrossProduct(p - c);
            bool hasNeg = d1 < 0 || d2 < 0 || d3 < 0;
            bool hasPos = d1 > 0 || d2 > 0 || d3 > 0;
            return !(hasNeg && hasPos);
        }

        /// <summary>
        /// The unsigned angle between a and b, in radians from 0 to π; neither needs unit length.
        /// </summary>
        public static double AngleBetweenVectors(Vector2 a, Vector2 b)
        {
            return Math.Atan2(Math.Abs(a.CrossProduct(b)), a.Dot(b));
        }
    }
}
