/*
 * Checks the polygon library directly: boolean operations, tessellation, containment, resampling,
 * contour shifting and sub-lengths, Delaunay triangulation, spline outlines and grid orientations.
 * Make builds a one-contour polygon from coordinate pairs, and Area measures any polygon. Both
 * helpers are also used by the view tests, which is why they are internal. Most expected values
 * are worked by hand from small squares and triangles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelsaTor;
using Xunit;

namespace Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// Closed is set only after all vertices have been added.
        /// </summary>
        internal static Polygon Make(bool closed, params double[] xy)
        {
            Polygon p = new Polygon();
            Contour2 c = p.CreateContour();
            for (int i = 0; i < xy.Length; i += 2)
                c.AddVertex(new Vector2(xy[i], xy[i + 1]));
            c.Closed = closed;
            return p;
        }

        /// <summary>
        /// A shoelace sum over every contour, which always wraps the last vertex to the first
        /// whatever Closed is set to. Contours of opposite winding subtract before the absolute
        /// value is taken. For the 2-by-2 square at the origin the sum is 8 / 2 = 4.
        /// </summary>
        internal static double Area(Polygon p)
        {
            double area = 0;
            foreach (Contour2 c in p.contours)
                for (int i = 0; i < c.NumVertices; i++)
                    area += c[i].pos.CrossProduct(c[(i + 1) % c.NumVertices].pos) / 2;
            return Math.Abs(area);
        }

        [Fact]
        public void BooleanOperationsOnOverlappingSquares()
        {
            // Two 2-by-2 squares that overlap in a 1-by-1 square. The union is 4 + 4 - 1 = 7, a
            // less b is 3, the overlap is 1, and xor is 7 - 1 = 6.
            Polygon a = Make(false, 0, 0, 2, 0, 2, 2, 0, 2), b = Make(false, 1, 1, 3, 1, 3, 3, 1, 3);
            Assert.Equal(7, Area(Polygon.Union(a, b)), 6);
            Assert.Equal(3, Area(Polygon.Difference(a, b)), 6);
            Assert.Equal(1, Area(Polygon.Intersection(a, b)), 6);
            Assert.Equal(6, Area(Polygon.Xor(a, b)), 6);
            Assert.Equal(4, Area(Polygon.Union(new Polygon(), b)), 6);
            Assert.True(Polygon.Union(a, b).contours.All(c => c.Closed));
        }

        [Fact]
        public void TesselateUsesTheVertexPositions()
        {
            // Coordinates that Clipper2's rounding does not return exactly, and a crossing outline.
            Polygon quad = Make(true, 0.1, 0.3, 1.7, 0.2, 1.1, 1.1333333, 0.2, 1.9), crossing = Make(true, 0, 0, 2, 2, 2, 0, 0, 2);
            foreach (Polygon p in new[] { quad, crossing })
            {
                p.Tesselate();
                Assert.NotEmpty(p.tesselatedTriangles);
                // Every triangle corner must be exactly one of the input positions, compared by
                // value.
                Assert.All(p.tesselatedTriangles.SelectMany(t => t.vertices), v => Assert.Contains(p.vertices, w => w.pos == v.pos));
            }
            Assert.Equal(Area(quad), quad.tesselatedTriangles.Sum(Area), 9);
        }

        [Fact]
        public void ContainmentAndBarycentricWeights()
        {
            Contour2 tri = Make(true, 0, 0, 4, 0, 0, 4).contours[0];
            Vector3 w = tri.TriToBarycentricCoordinates(new Vector2(1, 2));
            // Corner weights of 0.25, 0.25 and 0.5 give 0.25 * (4, 0) + 0.5 * (0, 4) = (1, 2).
            Assert.Equal(new[] { 0.25, 0.25, 0.5 }, new[] { w.X, w.Y, w.Z });
            // (2, 0) lies on an edge and counts as inside, while (3, 3) lies past the hypotenuse x
            // + y = 4.
            Assert.True(tri.TriContainsPoint(new Vector2(2, 0)));
            Assert.False(tri.TriContainsPoint(new Vector2(3, 3)));

            Contour2 ell = Make(true, 0, 0, 2, 0, 2, 1, 1, 1, 1, 2, 0, 2).contours[0];
            Assert.True(ell.ContainsPoint(new Vector2(0.5, 1.5)));
            // (1.5, 1.5) falls in the missing upper-right cell of the L shape.
            Assert.False(ell.ContainsPoint(new Vector2(1.5, 1.5)));
        }

        [Fact]
        public void ResampleAccurateSpacesEvenlyAndKeepsOpenEnds()
        {
            Polygon open = Make(false, 0, 0, 3, 0, 3, 3);
            open.contours[0].ResampleAccurate(4);
            // The open path is 6 long, so 4 points are 2 apart and both ends stay fixed. That puts
            // (2, 0) on the first leg and (3, 1) one unit up the second.
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(3, 1), new Vector2(3, 3) }, open.vertices.Select(v => v.pos));

            Polygon square = Make(true, 0, 0, 1, 0, 1, 1, 0, 1);
            // The perimeter is 4, so 8 points are 0.5 apart, starting at (0, 0) and going around.
            square.contours[0].ResampleAccurate(8);
            Assert.Equal(8, square.NumVertices);
            Assert.Equal(new Vector2(0.5, 0), square.vertices[1].pos);
            Assert.Equal(new Vector2(0, 0.5), square.vertices[7].pos);
        }

        [Fact]
        public void ShiftedContourAndSubLengths()
        {
            Contour2 square = Make(true, 0, 0, 1, 0, 1, 1, 0, 1).contours[0];
            Contour2 shifted = square.GenerateShiftedContour(2);
            Assert.NotSame(square.parent, shifted.parent);
            Assert.True(shifted.Closed);
            // The shifted contour starts at vertex 2 and lives in a new parent polygon.
            Assert.Equal(new[] { 2, 3, 0, 1 }.Select(i => square[i].pos), shifted.parent.vertices.Select(v => v.pos));

            // Going from vertex 1 back to vertex 1 covers the full perimeter of 4. Forward from 0
            // to 3 is 3, and backward is the single closing edge of length 1.
            Assert.Equal(4, square.ComputeSubLength(1, 1, 1), 9);
            Assert.Equal(3, square.ComputeSubLength(0, 3, 1), 9);
            Assert.Equal(1, square.ComputeSubLength(0, 3, -1), 9);
        }

        [Fact]
        public void DelaunayTilesGridSquaresAndSkipsCollinearPoints()
        {
            var grid = new List<Vector2>();
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 3; y++)
                    grid.Add(new Vector2(x, y));
            List<Polygon> tris = DelaunayTriangulation2.Triangulate(grid);
            // The 3-by-3 grid of points has four unit squares, each split into two triangles, for
            // a total area of 4.
            Assert.Equal(8, tris.Count);
            Assert.Equal(4, tris.Sum(Area), 9);
            // The first three points all have x = 0, so they lie on a line and give no triangle.
            Assert.Empty(DelaunayTriangulation2.Triangulate(grid.Take(3).ToList()));
        }

        [Fact]
        public void SplineOutlinePassesThroughHandlesWithCornerAtSharp()
        {
            Spline s = new Spline();
            foreach (var p in new[] { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10), new Vector2(0, 10) })
                s.AddHandle(p);
            s.Closed = true;
            s.handles[2].smoothingType = Spline.SmoothingType.Sharp;
            s.GeneratePolygon();

            Contour2 c = s.SmoothPolygon.contours[0];
            // Returns the angle between the edges entering and leaving the outline vertex at
            // handle h. It is 0 for a straight pass and larger at a corner.
            Func<int, double> turn = h =>
            {
                int k = c.vertices.FindIndex(v => v.pos == s.handles[h].position);
                Vector2 a = c[k].pos - c[(k + c.NumVertices - 1) % c.NumVertices].pos, b = c[(k + 1) % c.NumVertices].pos - c[k].pos;
                return Math.Acos(a.Dot(b) / a.Length() / b.Length());
            };
            Assert.All(Enumerable.Range(0, 4), h => Assert.Contains(c.vertices, v => v.pos == s.handles[h].position));
            // The smooth handle 1 bends gently, while the sharp handle 2 makes a corner of more
            // than one radian.
            Assert.True(turn(1) < 0.6 && turn(2) > 1);
            Assert.NotEmpty(s.SmoothPolygon.tesselatedTriangles);

            Spline.Handle before;
            // (11, 5) lies one unit outside the edge x = 10, between handles 1 and 2, so handle 1
            // is reported as the one before the nearest point.
            Assert.True(s.Distance(new Vector2(11, 5), out before) < 1);
            Assert.Same(s.handles[1], before);
        }

        [Fact]
        public void OrientationEqualityAndRotationAnglesInvertTheGrid()
        {
            var grid = new PhysicsTestbed.InterpolationGrid(40, 10);
            Vector2 index = new Vector2(-7, 3);
            Orientation o = grid.GetOrientationAtIndex(index);
            // Going from index to orientation and back must return (-7, 3).
            Vector2 back = grid.GetFractionalIndexAtOrientation(o);
            Assert.True(back.Distance(index) < 1e-9);
            Assert.True(o == grid.GetOrientationAtIndex(new Point2(-7, 3)));
            // A copied orientation hashes the same as the original, matching the value equality
            // checked above.
            Assert.Equal(o.GetHashCode(), new Orientation(o).GetHashCode());
            Assert.True(o != grid.GetOrientationAtIndex(new Vector2(-7, 2)));
            Assert.True(o.Z.X < 0); // the left half of the grid looks from the left
        }
    }
}
