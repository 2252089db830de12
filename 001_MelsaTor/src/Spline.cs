using System.Collections.Generic;
using System.Xml.Serialization;

namespace MelsaTor
{
    /// <summary>
    /// A curve through handles, drawn as cubic Hermite (Catmull-Rom) spans: smooth at Smooth
    /// handles, with a corner (zero tangent) at Sharp ones, and straight spans on either side of
    /// a Linear one. SmoothPolygon is its sampled outline, tessellated when closed; it is
    /// rebuilt by GeneratePolygon, or when read after the handles were added, removed, reordered
    /// or transformed through the spline.
    /// </summary>
    public class Spline
    {
        public enum SmoothingType { Smooth, Sharp, Linear }

        /// <summary>
        /// A point the curve passes through.
        /// </summary>
        public class Handle
        {
            public Vector2 position;
            public SmoothingType smoothingType = SmoothingType.Smooth;

            public Handle() { }
            public Handle(Vector2 position)
            {
                this.position = position;
            }
        }

        const int SamplesPerSpan = 10;

        public List<Handle> handles = new List<Handle>();
        public bool Closed;
        Polygon smoothPolygon;

        public Spline() { }

        public Spline(Spline s)
        {
            foreach (Handle h in s.handles)
                handles.Add(new Handle(h.position) { smoothingType = h.smoothingType });
            Closed = s.Closed;
            if (s.smoothPolygon != null)
                smoothPolygon = new Polygon(s.smoothPolygon);
        }

        [XmlIgnore]
        public Polygon SmoothPolygon
        {
            get
            {
                if (smoothPolygon == null)
                    GeneratePolygon();
                return smoothPolygon;
            }
        }

        public Handle AddHandle(Vector2 position)
        {
            return InsertHandle(position, handles.Count - 1);
        }

        /// <summary>
        /// Adds a handle right after the handle before.
        /// </summary>
        public Handle InsertHandle(Vector2 position, Handle before)
        {
            return InsertHandle(position, handles.IndexOf(before));
        }

        Handle InsertHandle(Vector2 position, int before)
        {
            Handle h = new Handle(position);
            handles.Insert(before + 1, h);
            smoothPolygon = null;
            return h;
        }

        public void RemoveHandle(Handle h)
        {
            handles.Remove(h);
            smoothPolygon = null;
        }

        public void Reverse()
        {
            handles.Reverse();
            smoothPolygon = null;
        }

        public void ApplyTransformation(Matrix2x2 m)
        {
            foreach (Handle h in handles)
                h.position = m * h.position;
            smoothPolygon = null;
        }

        public void ApplyTransformation(Matrix4x4 m)
        {
            foreach (Handle h in handles)
                h.position = m * h.position;
            smoothPolygon = null;
        }

        public Vector2 CalculateCenterOfBoundingBox()
        {
            BoundingBox2 box = new BoundingBox2();
            foreach (Vertex2 v in SmoothPolygon.vertices)
                box.AddPoint(v.pos);
            return (box.min + box.max) / 2;
        }

        int NumSpans { get { return handles.Count < 2 ? 0 : Closed ? handles.Count : handles.Count - 1; } }

        Vector2 Tangent(int i)
        {
            int n = handles.Count;
            if (handles[i].smoothingType != SmoothingType.Smooth)
                return Vector2.ZERO;
            Vector2 previous = i > 0 ? handles[i - 1].position : handles[Closed ? n - 1 : 0].position;
            Vector2 next = i < n - 1 ? handles[i + 1].position : handles[Closed ? 0 : n - 1].position;
            return (next - previous) / 2;
        }

        /// <summary>
        /// Samples of the span from handle i to the next, both ends included.
        /// </summary>
        List<Vector2> Span(int i)
        {
            int j = (i + 1) % handles.Count;
            Vector2 p0 = handles[i].position, p1 = handles[j].position;
            bool straight = handles[i].smoothingType == SmoothingType.Linear || handles[j].smoothingType == SmoothingType.Linear;
            Vector2 t0 = Tangent(i), t1 = Tangent(j);
            List<Vector2> points = new List<Vector2>();
            for (int s = 0; s <= SamplesPerSpan; s++)
            {
                double t = (double)s / SamplesPerSpan, t2 = t * t, t3 = t2 * t;
                if (straight)
                    points.Add(p0 + (p1 - p0) * t);
                else
                    points.Add(p0 * (2 * t3 - 3 * t2 + 1) + t0 * (t3 - 2 * t2 + t) + p1 * (3 * t2 - 2 * t3) + t1 * (t3 - t2));
            }
            return points;
        }

        public void GeneratePolygon()
        {
            Polygon polygon = new Polygon();
            Contour2 contour = polygon.CreateContour();
            contour.Closed = Closed;
            for (int i = 0; i < NumSpans; i++)
            {
                List<Vector2> span = Span(i);
                for (int s = 0; s < span.Count - 1; s++)
                    contour.AddVertex(span[s]);
            }
            if (handles.Count > 0 && (!Closed || handles.Count == 1))
                contour.AddVertex(handles[handles.Count - 1].position);
            if (Closed)
                polygon.Tesselate();
            smoothPolygon = polygon;
        }

        /// <summary>
        /// The distance from position to the curve, and the handle that starts the nearest span
        /// (the only handle when there is one; null when there is none).
        /// </summary>
        public double Distance(Vector2 position, out Handle before)
        {
            before = handles.Count > 0 ? handles[0] : null;
            double best = handles.Count > 0 ? handles[0].position.Distance(position) : double.PositiveInfinity;
            for (int i = 0; i < NumSpans; i++)
            {
                List<Vector2> span = Span(i);
                for (int s = 0; s < span.Count - 1; s++)
                {
                    double d = new LineSegment2(span[s], span[s + 1]).NearestPointOnSegment(position).Distance(position);
                    if (d < best)
                    {
                        best = d;
                        before = handles[i];
                    }
                }
            }
            return best;
        }
    }
}
