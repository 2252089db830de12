using System.Collections.Generic;
using MelsaTor;

namespace PhysicsTestbed
{
    /// <summary>
    /// Keeps a polygon together with hints, each tying a color to a vertex index on the first
    /// contour, so the marks survive resampling.
    /// </summary>
    public class PolygonWithHints
    {
        public Polygon poly;
        public List<HintInfo> hints = new List<HintInfo>();
        public class HintInfo
        {
            public int color;
            public int index;
            public HintInfo()
            {
            }
            public HintInfo(int _color, int _index)
            {
                color = _color;
                index = _index;
            }
        }
        public void ResampleAccurate( int newNumVertices)
        {
            // We need to update the hint indices to point to different vertices after resampling, so we 
            // save a copy of the original polygon so we can determine how the vertices map afterward
            Polygon orig = new Polygon(poly);

            // Actually resample the polygon
            poly.contours[0].ResampleAccurate(newNumVertices);

            // Update the hints
            foreach (HintInfo info in hints)
            {
                // Each hint moves to whichever new vertex lies nearest its old position, so two
                // hints can end up on the same index.
                info.index = poly.FindClosestVertex(orig.contours[0].vertices[info.index].pos).index;
            }
        }
    }
}
