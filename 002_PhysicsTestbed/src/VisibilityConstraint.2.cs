using System.Collections.Generic;
using System.Linq;
using MelsaTor;

namespace PhysicsTestbed
{
	public class VisibilityConstraint
	{
		public enum DefaultVisibility { Visible, Invisible };

		public DefaultVisibility defaultType = DefaultVisibility.Visible;
		public List<Polygon> togglePolygons = new List<Polygon>();

		public bool VisibleAtOrientation(Orientation orientation)
		{
			// Polygons are stored in grid-index space, so the orientation is changed to a
			// fractional index before the test.
			Vector2 index = Program.window.angleControlPanel.angleControl.grid.GetFractionalIndexAtOrientation(orientation);
			bool result = true;
			if (defaultType == DefaultVisibility.Invisible)
				result = false;
			// Only the first contour of each polygon counts. Being inside any polygon flips the
			// default, and overlapping polygons do not cancel each other.
			bool isInsideAPolygon = togglePolygons.Any((p) => { return p.contours[0].ContainsPoint(index); });
			if (isInsideAPolygon)
				result = !result;
			return result;
		}
	}
}
