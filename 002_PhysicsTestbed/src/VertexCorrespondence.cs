/*
 * Stores pairs of matching 2D points, a and b, and blends between them. DoInterpolation builds a
 * polygon whose vertices are the blended pairs in list order. It adds triangles from the stored
 * index triples that reference those same vertices. Tesselate builds the triples once by
 * triangulating the halfway blend and mapping each triangle corner back to a vertex index. Any
 * blend can then reuse that triangulation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelsaTor;

namespace PhysicsTestbed
{
    public class VertexCorrespondence
    {
        public class InterpolatedPoint
        {
            public Vector2 a, b;

            public InterpolatedPoint()
            { }

            public InterpolatedPoint(Vector2 a, Vector2 b)
            {
                this.a = a;
                this.b = b;
            }
        }

        public bool closed = false;

        public List<InterpolatedPoint> points = new List<InterpolatedPoint>();

        /// <summary>
        /// Each triple holds three positions in points; DoInterpolation uses them to index the
        /// blended contour.
        /// </summary>
        public List<Triple<int, int, int>> tesselatedTriangles = new List<Triple<int, int, int>>();

        public VertexCorrespondence()
        { }

        /// <summary>
        /// Copies points and closed; the triangle list starts empty until Tesselate is called on
        /// the copy.
        /// </summary>
        public VertexCorrespondence(VertexCorrespondence r)
        {
            foreach (InterpolatedPoint p in r.points)
            {
                this.points.Add(new InterpolatedPoint(p.a, p.b));
            }

            closed = r.closed;
        }

        public Polygon DoInterpolation(double interp)
        {
            Polygon result = new Polygon();
            Contour2 resC = result.CreateContour();

            foreach (InterpolatedPoint v in points)
            {
                // Linear blend: 0 gives a, 1 gives b. For a=(0,0), b=(10,4) and interp 0.25, the
                // vertex is (2.5,1).
                resC.AddVertex((1 - interp) * v.a + interp * v.b);
            }

            resC.Closed = closed;

            foreach (Triple<int, int, int> tri in tesselatedTriangles)
            {
                Polygon p = new Polygon();
                Contour2 c = p.CreateContour();
                // Triangles hold the contour's own vertex objects rather than new ones at the same
                // positions.
                c.vertices.Add(resC.vertices[tri.a]);
                c.vertices.Add(resC.vertices[tri.b]);
                c.vertices.Add(resC.vertices[tri.c]);
                result.tesselatedTriangles.Add(p);
            }

            return result;
        }

        public void Tesselate()
        {
            Timing.StartTimer("Tesselating edge vertex correspondences");
            tesselatedTriangles.Clear();

            // Triangulates the halfway shape; DoInterpolation rebuilds the stored index triples at
            // any blend value.
            Polygon poly = DoInterpolation(0.5);
            poly.Tesselate();

            foreach (Polygon tri in poly.tesselatedTriangles)
            {
                Triple<int, int, int> t = new Triple<int, int, int>();

                // Corners are matched back by exact position. If two vertices share a position,
                // the first one's index is used; First throws if none matches.
                t.a = poly.vertices.First(v => v.pos == tri.contours[0].V0.pos).index;
                t.b = poly.vertices.First(v => v.pos == tri.contours[0].V1.pos).index;
                t.c = poly.vertices.First(v => v.pos == tri.contours[0].V2.pos).index;

                tesselatedTriangles.Add(t);
            }
            Timing.StopTimer("Tesselating edge vertex correspondences");
        }

        public void Swap()
        {
            // Exchanges a and b in every pair, so blend value t now gives what 1 - t gave before.
            foreach (InterpolatedPoint p in points)
                Tools.Swap(ref p.a, ref p.b);
        }

        public void Reverse()
        {
            points.Reverse();
        }
    }
}
