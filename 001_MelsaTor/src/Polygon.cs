using System.Collections.Generic;
using Clipper2Lib;

namespace MelsaTor
{
    /// <summary>
    /// A 2D polygon of one or more contours, with the list of all their vertices (each knowing
    /// its index there), their edges once generated, and a triangulation once tesselated.
    /// Boolean operations and triangulation are done by Clipper2.
    /// </summary>
    public class Polygon
    {
        public List<Contour2> contours = new List<Contour2>();
        public List<Vertex2> vertices = new List<Vertex2>();
        public List<Edge2> edges = new List<Edge2>();
        public List<Polygon> tesselatedTriangles = new List<Polygon>();

        const int Precision = 6; // decimal places Clipper2 keeps

        public Polygon() { }

        /// <summary>
        /// A deep copy: new vertices, edges if p had them, and copies of its triangles.
        /// </summary>
        public Polygon(Polygon p)
        {
            foreach (Contour2 c in p.contours)
            {
                Contour2 copy = CreateContour();
                foreach (Vertex2 v in c.vertices)
                    copy.AddVertex(v.pos);
                copy.Closed = c.Closed;
            }
            if (p.edges.Count > 0)
                GenerateEdges();
            foreach (Polygon t in p.tesselatedTriangles)
                tesselatedTriangles.Add(new Polygon(t));
        }

        public int NumVertices { get { return vertices.Count; } }

        public Contour2 CreateContour()
        {
            Contour2 c = new Contour2();
            c.parent = this;
            contours.Add(c);
            return c;
        }

        /// <summary>
        /// Rebuilds the vertex list from the contours and renumbers the vertices.
        /// </summary>
        internal void UpdateVertices()
        {
            vertices.Clear();
            foreach (Contour2 c in contours)
                foreach (Vertex2 v in c.vertices)
                {
                    v.index = vertices.Count;
                    vertices.Add(v);
                }
        }

        public void GenerateEdges()
        {
            edges.Clear();
            foreach (Contour2 c in contours)
            {
                c.GenerateEdges();
                edges.AddRange(c.edges);
            }
        }

        public void Reverse()
        {
            foreach (Contour2 c in contours)
                c.Reverse();
        }

        public void Translate(Vector2 offset)
        {
            foreach (Vertex2 v in vertices)
                v.pos += offset;
            foreach (Polygon t in tesselatedTriangles)
                t.Translate(offset);
        }

        public void ApplyTransformation(Matrix2x2 m)
        {
            foreach (Vertex2 v in vertices)
                v.pos = m * v.pos;
            foreach (Polygon t in tesselatedTriangles)
                t.ApplyTransformation(m);
        }

        public void ApplyTransformation(Matrix4x4 m)
        {
            foreach (Vertex2 v in vertices)
                v.pos = m * v.pos;
            foreach (Polygon t in tesselatedTriangles)
                t.ApplyTransformation(m);
        }

        /// <summary>
        /// The distance from p to the nearest outline; infinite without vertices.
        /// </summary>
        public double Distance(Vector2 p)
        {
            double best = double.PositiveInfinity;
            foreach (Contour2 c in contours)
                best = System.Math.Min(best, c.Distance(p));
            return best;
        }

        public Vector2 ClosestPointOnEdge(Vector2 p)
        {
            Contour2 nearest = null;
            foreach (Contour2 c in contours)
                if (nearest == null || c.Distance(p) < nearest.Distance(p))
                    nearest = c;
            return nearest == null ? p : nearest.ClosestPointOnEdge(p);
        }

        /// <summary>
        /// The vertex nearest p (the first one on ties); null without vertices.
        /// </summary>
        public Vertex2 FindClosestVertex(Vector2 p)
        {
            Vertex2 best = null;
            foreach (Vertex2 v in vertices)
                if (best == null || v.pos.DistanceSq(p) < best.pos.DistanceSq(p))
                    best = v;
            return best;
        }

        /// <summary>
        /// Splits the closed contours into triangles, each a polygon of one closed contour with
        /// vertices of its own whose positions are exactly this polygon's vertex positions.
        /// Crossing outlines are first merged (non-zero rule), and the crossing points are then
        /// moved to the nearest vertex.
        /// </summary>
        public void Tesselate()
        {
            tesselatedTriangles.Clear();
            PathsD paths = new PathsD();
            List<Vector2> corners = new List<Vector2>();
            foreach (Contour2 c in contours)
            {
                if (!c.Closed || c.NumVertices < 3)
                    continue;
                PathD path = new PathD();
                foreach (Vertex2 v in c.vertices)
                {
                    path.Add(new PointD(v.pos.X, v.pos.Y));
                    corners.Add(v.pos);
                }
                paths.Add(path);
            }
            if (paths.Count == 0)
                return;

            PathsD triangles;
            if (Clipper.Triangulate(paths, Precision, out triangles) != TriangulateResult.success)
                Clipper.Triangulate(Clipper.Union(paths, new PathsD(), FillRule.NonZero, Precision), Precision, out triangles);
            if (triangles == null)
                return;
            foreach (PathD t in triangles)
            {
                if (t.Count != 3)
                    continue;
                Vector2 a = Nearest(corners, t[0]), b = Nearest(corners, t[1]), c = Nearest(corners, t[2]);
                if (a == b || b == c || c == a)
                    continue;
                Polygon triangle = new Polygon();
                Contour2 contour = triangle.CreateContour();
                contour.AddVertex(a);
                contour.AddVertex(b);
                contour.AddVertex(c);
                contour.Closed = true;
                tesselatedTriangles.Add(triangle);
            }
        }

        static Vector2 Nearest(List<Vector2> points, PointD p)
        {
            Vector2 q = new Vector2(p.x, p.y), best = points[0];
            foreach (Vector2 v in points)
                if (v.DistanceSq(q) < best.DistanceSq(q))
                    best = v;
            return best;
        }

        static PathsD ToPaths(Polygon p)
        {
            PathsD paths = new PathsD();
            foreach (Contour2 c in p.contours)
            {
                PathD path = new PathD();
                foreach (Vertex2 v in c.vertices)
                    path.Add(new PointD(v.pos.X, v.pos.Y));
                paths.Add(path);
            }
            return paths;
        }

        static Polygon FromPaths(PathsD paths)
        {
            Polygon p = new Polygon();
            foreach (PathD path in paths)
            {
                Contour2 c = p.CreateContour();
                foreach (PointD pt in path)
                    c.AddVertex(new Vector2(pt.x, pt.y));
                c.Closed = true;
            }
            return p;
        }

        // The Boolean operations read every contour as a closed outline (non-zero rule) and
        // return closed contours, holes wound against their outer contours.

        public static Polygon Union(Polygon a, Polygon b)
        {
            return FromPaths(Clipper.Union(ToPaths(a), ToPaths(b), FillRule.NonZero, Precision));
        }

        public static Polygon Difference(Polygon a, Polygon b)
        {
            return FromPaths(Clipper.Difference(ToPaths(a), ToPaths(b), FillRule.NonZero, Precision));
        }

        public static Polygon Intersection(Polygon a, Polygon b)
        {
            return FromPaths(Clipper.Intersect(ToPaths(a), ToPaths(b), FillRule.NonZero, Precision));
        }

        public static Polygon Xor(Polygon a, Polygon b)
        {
            return FromPaths(Clipper.Xor(ToPaths(a), ToPaths(b), FillRule.NonZero, Precision));
        }
    }
}
