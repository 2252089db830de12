using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MelsaTor
{
    /// <summary>
    /// One outline of a Polygon: a chain of vertices, closed into a loop or left open. Its vertices
    /// are the same objects as in the parent polygon's vertex list. Clockwise and Top assume X
    /// right and Y up.
    /// </summary>
    public class Contour2
    {
        public List<Vertex2> vertices = new List<Vertex2>();
        public List<Edge2> edges = new List<Edge2>();
        public bool Closed;
        [XmlIgnore]
        public Polygon parent;
        [XmlIgnore]
        public object cachedData;

        public Vertex2 this[int i] { get { return vertices[i]; } }
        public Vertex2 V0 { get { return vertices[0]; } }
        public Vertex2 V1 { get { return vertices[1]; } }
        public Vertex2 V2 { get { return vertices[2]; } }
        public Vertex2 LastVertex { get { return vertices[vertices.Count - 1]; } }
        public int NumVertices { get { return vertices.Count; } }

        public Vertex2 AddVertex(Vector2 pos)
        {
            Vertex2 v = new Vertex2(pos);
            vertices.Add(v);
            if (parent != null)
            {
                if (parent.contours[parent.contours.Count - 1] == this)
                {
                    v.index = parent.vertices.Count;
                    parent.vertices.Add(v);
                }
                else
                    parent.UpdateVertices();
            }
            return v;
        }

        /// <summary>
        /// Twice the signed area, positive when counter-clockwise.
        /// </summary>
        double DoubleArea()
        {
            double area = 0;
            for (int i = 0; i < vertices.Count; i++)
                area += vertices[i].pos.CrossProduct(vertices[(i + 1) % vertices.Count].pos);
            return area;
        }

        public bool Clockwise { get { return DoubleArea() < 0; } }

        /// <summary>
        /// The centroid of the enclosed area; the mean of the vertices for open or flat contours.
        /// </summary>
        public Vector2 CenterOfMass
        {
            get
            {
                double area = DoubleArea();
                Vector2 sum = Vector2.ZERO;
                if (Closed && area != 0)
                {
                    for (int i = 0; i < vertices.Count; i++)
                    {
                        Vector2 p = vertices[i].pos, q = vertices[(i + 1) % vertices.Count].pos;
                        sum += (p + q) * p.CrossProduct(q);
                    }
                    return sum / (3 * area);
                }
                foreach (Vertex2 v in vertices)
                    sum += v.pos;
                return sum / vertices.Count;
            }
        }

        public BoundingBox2 FindBoundingBox()
        {
            BoundingBox2 box = new BoundingBox2();
            foreach (Vertex2 v in vertices)
                box.AddPoint(v.pos);
            return box;
        }

        /// <summary>
        /// Whether p is inside the loop (even-odd rule).
        /// </summary>
        public bool ContainsPoint(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = vertices.Count - 1; i < vertices.Count; j = i++)
            {
                Vector2 a = vertices[i].pos, b = vertices[j].pos;
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < a.X + (p.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>
        /// The weights of V0, V1 and V2 (X, Y, Z) that give p.
        /// </summary>
        public Vector3 TriToBarycentricCoordinates(Vector2 p)
        {
            Vector2 a = V0.pos, ab = V1.pos - a, ac = V2.pos - a, ap = p - a;
            double d = ab.CrossProduct(ac);
            double wB = ap.CrossProduct(ac) / d;
            double wC = ab.CrossProduct(ap) / d;
            return new Vector3(1 - wB - wC, wB, wC);
        }

        /// <summary>
        /// Whether p lies in the triangle V0 V1 V2, edges included.
        /// </summary>
        public bool TriContainsPoint(Vector2 p)
        {
            Vector3 w = TriToBarycentricCoordinates(p);
            return w.X >= -1e-9 && w.Y >= -1e-9 && w.Z >= -1e-9;
        }

        int NumSegments { get { return Closed && vertices.Count > 2 ? vertices.Count : vertices.Count - 1; } }

        LineSegment2 Segment(int i)
        {
            return new LineSegment2(vertices[i].pos, vertices[(i + 1) % vertices.Count].pos);
        }

        /// <summary>
        /// The nearest point of the outline to p (p itself for an empty contour).
        /// </summary>
        public Vector2 ClosestPointOnEdge(Vector2 p)
        {
            if (vertices.Count == 1)
                return vertices[0].pos;
            Vector2 best = p;
            double bestDistance = double.PositiveInfinity;
            for (int i = 0; i < NumSegments; i++)
            {
                Vector2 q = Segment(i).NearestPointOnSegment(p);
                if (q.DistanceSq(p) < bestDistance)
                {
                    bestDistance = q.DistanceSq(p);
                    best = q;
                }
            }
            return best;
        }

        /// <summary>
        /// The distance from p to the outline; infinite for an empty contour.
        /// </summary>
        public double Distance(Vector2 p)
        {
            return vertices.Count == 0 ? double.PositiveInfinity : ClosestPointOnEdge(p).Distance(p);
        }

        /// <summary>
        /// The length walked from vertex start to vertex finish stepping by direction (1 or -1),
        /// wrapping round; start == finish walks the whole loop.
        /// </summary>
        public double ComputeSubLength(int start, int finish, int direction)
        {
            int n = vertices.Count;
            double length = 0;
            if (n == 0)
                return 0;
            int i = start;
            do
            {
                int next = ((i + direction) % n + n) % n;
                length += vertices[i].pos.Distance(vertices[next].pos);
                i = next;
            } while (i != finish);
            return length;
        }

        /// <summary>
        /// The index of the vertex with the largest Y (the first one on ties).
        /// </summary>
        public int TopIndex()
        {
            int top = 0;
            for (int i = 1; i < vertices.Count; i++)
                if (vertices[i].pos.Y > vertices[top].pos.Y)
                    top = i;
            return top;
        }

        /// <summary>
        /// Replaces the vertices by n new ones evenly spaced along the outline, starting at the
        /// first vertex; an open contour keeps its last vertex too.
        /// </summary>
        public void ResampleAccurate(int n)
        {
            if (vertices.Count == 0 || n <= 0)
                return;
            List<Vector2> points = vertices.ConvertAll(v => v.pos);
            if (Closed)
                points.Add(points[0]);
            double[] along = new double[points.Count];
            for (int i = 1; i < points.Count; i++)
                along[i] = along[i - 1] + points[i - 1].Distance(points[i]);
            double total = along[points.Count - 1];
            double step = Closed ? total / n : (n > 1 ? total / (n - 1) : 0);

            vertices.Clear();
            int segment = 0;
            for (int k = 0; k < n; k++)
            {
                double target = k * step;
                while (segment < points.Count - 2 && along[segment + 1] < target)
                    segment++;
                Vector2 pos = points[segment];
                if (points.Count > 1)
                {
                    double length = along[segment + 1] - along[segment];
                    double f = length > 0 ? Math.Min(1, (target - along[segment]) / length) : 0;
                    pos = points[segment] + (points[segment + 1] - points[segment]) * f;
                }
                vertices.Add(new Vertex2(pos));
            }
            if (!Closed && n > 1)
                vertices[n - 1].pos = points[points.Count - 1];
            if (parent != null)
                parent.UpdateVertices();
        }

        public void Reverse()
        {
            vertices.Reverse();
            if (parent != null)
                parent.UpdateVertices();
        }

        /// <summary>
        /// A copy of this contour, in a new polygon of its own, that starts at vertex i.
        /// </summary>
        public Contour2 GenerateShiftedContour(int i)
        {
            Contour2 shifted = new Polygon().CreateContour();
            for (int k = 0; k < vertices.Count; k++)
                shifted.AddVertex(vertices[(i + k) % vertices.Count].pos);
            shifted.Closed = Closed;
            return shifted;
        }

        internal void GenerateEdges()
        {
            edges.Clear();
            for (int i = 0; i < NumSegments; i++)
                edges.Add(new Edge2(vertices[i], vertices[(i + 1) % vertices.Count]));
        }
    }
}
