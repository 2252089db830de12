/*
 * On one click, deletes every over and under polygon with a vertex at the clicked grid index from
 * the angle control's overlap constraint. It then unchecks its button, so the tool acts once.
 */
using System.Linq;
using MelsaTor;

namespace PhysicsTestbed
{
	public class RemoveOverlapPolygonTool : Tool
	{
		public Polygon currentPoly = null;
		public Contour2 currentContour = null;
		private AngleControl angleControl = null;

		public override void Initialize()
		{
			angleControl = Program.window.angleControlPanel.angleControl;
		}

		public override void LmbDown(InputHandler input)
		{
			if (!Enabled)
				return;
			Point2 index = angleControl.GetClosestIndexAtMousePos(input.MousePos);
			OverlapConstraint oc = angleControl.GetOverlapConstraint();
			if (oc != null)
			{
				// A polygon is removed if any one of its vertices sits on the clicked cell.
				oc.overPolygons.RemoveAll((p) => { return p.vertices.Any<Vertex2>((v) => { return v.pos.Point2 == index; }); });
				oc.underPolygons.RemoveAll((p) => { return p.vertices.Any<Vertex2>((v) => { return v.pos.Point2 == index; }); });
				Program.window.InvalidateAngleControl();
			}
			Program.window.angleControlPanel.removeOverlapPolygonCheckBox.Checked = false;
		}
	}
}
