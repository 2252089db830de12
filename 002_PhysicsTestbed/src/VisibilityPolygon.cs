/*
 * Stores a polygon's 3D boundary and visibility flag, and projects boundary points to screen
 * pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MelsaTor;

namespace PhysicsTestbed
{
    public class VisibilityPolygon
    {
        public List<Vector3> boundaryPoints3d = new List<Vector3>();
        public List<int> handleIndices = new List<int>();
        public bool visible;

        public List<Point> ToPoints(Camera2d cam2d, List<Vector3> boundaryPoints3d)
        {
            List<Point> points = new List<Point>();
            foreach (Vector3 point in boundaryPoints3d)
            {
                Vector2 point2d = cam2d.WorldToScreen(point);
                // Projects the list passed in, not the field, rounding with Math.Round's default
                // to-even rule, so 2.5 becomes 2.
                points.Add(new Point((int)Math.Round(point2d.X), (int)Math.Round(point2d.Y)));
            }
            return points;
        }
    }
}
