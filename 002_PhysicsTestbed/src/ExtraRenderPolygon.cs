/*
 * Pairs a polygon with a line color, black by default.
 */
using MelsaTor;
using System.Drawing;

namespace PhysicsTestbed
{
    public class ExtraRenderPolygon
    {
        public Polygon p;
        public MyColor lineColor = Color.Black;
    }
}
