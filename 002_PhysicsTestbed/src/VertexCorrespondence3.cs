/*
 * Three-way version of the point correspondence: each entry holds three matching 2D points.
 * DoInterpolation weights them into one polygon with triangles taken from stored index triples.
 * Tesselate builds those triples from a roughly equal-weight blend and reuses them for any other
 * weights.
 */
using System.Collections.Generic;
using System.Linq;
using MelsaTor;

namespace PhysicsTestbed
{
    public class VertexCorrespondence3
    {
        public class InterpolatedPoint
        {
            public Vector2 a, b, c;

            public InterpolatedPoint()
            { }

            public InterpolatedPoint(Vector2 a, Vector2 b, Vector2 c)
            {
                this.a = a;
                this.b = b;
                this.c = c;
            }
        }

        public bool closed = false;

        public List<InterpolatedPoint> points = new List<InterpolatedPoint>();

        public List<Triple<int, int, int>> tesselatedTriangles = new List<Triple<int, int, int>>();

        /// <summary>
        /// Weights are applied as given; they are not normalized.
        /// </summary>
        public Polygon DoInterpolation(double fA, double fB, double fC)
        {
            Polygon result = new Polygon();
            Contour2 resC = result.CreateContour();

            foreach (InterpolatedPoint v in points)
            {
                // For a=(0,0), b=(3,0), c=(0,3) with weights of 1/3 each, the vertex is (1,1).
                resC.AddVertex(fA * v.a + fB * v.b + fC * v.c);
            }

            resC.Closed = closed;

            foreach (Triple<int, int, int> tri in tesselatedTriangles)
            {
                Polygon p = new Polygon();
                Contour2 c = p.CreateContour();
                // Triangles reference the same vertex objects as the blended contour.
                c.vertices.Add(resC.vertices[tri.a]);
                c.vertices.Add(resC.vertices[tri.b]);
                c.vertices.Add(resC.vertices[tri.c]);
                result.tesselatedTriangles.Add(p);
            }

            return result;
        }

        public void Tesselate()
        {
            Timing.StartTimer("Tesselating triangle vertex correspondences");
            tesselatedTriangles.Clear();

            // Triangulates a roughly equal mix of the three shapes; the triples are then reused
            // for any weights.
            Polygon poly = DoInterpolation(0.333, 0.333, 0.333);
            poly.Tesselate();

            foreach (Polygon tri in poly.tesselatedTriangles)
            {
                Triple<int, int, int> t = new Triple<int, int, int>();

                // Triangle corners are mapped to indices by exact position match; the first vertex
                // at a matching position wins.
                t.a = poly.vertices.First(v => v.pos == tri.contours[0].V0.pos).index;
                t.b = poly.vertices.First(v => v.pos == tri.contours[0].V1.pos).index;
                t.c = poly.vertices.First(v => v.pos == tri.contours[0].V2.pos).index;

                tesselatedTriangles.Add(t);
            }
            Timing.StopTimer("Tesselating triangle vertex correspondences");
        }
    }
}
