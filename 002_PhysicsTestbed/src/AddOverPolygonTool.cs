using System.Collections.Generic;
using MelsaTor;

namespace PhysicsTestbed
{
	/// <summary>
	/// Builds a polygon on the angle grid into the selected pair's overlap constraint: its over
	/// polygons, or its under polygons when overPolygon is false.
	/// </summary>
	public class AddOverPolygonTool : Tool
	{
		public bool overPolygon = true;
		public Polygon currentPoly = null;
		public Contour2 currentContour = null;
		List<Polygon> currentTarget = null;
		private AngleControl angleControl = null;

		public override void Initialize()
		{
			angleControl = Program.window.angleControlPanel.angleControl;
		}

		/// <summary>
		/// An unfinished polygon is taken back off the constraint it was added to, as
		/// AddVisibilityPolygonTool does.
		/// </summary>
		public override void OnDisable()
		{
			if (currentPoly != null)
			{
				currentTarget.Remove(currentPoly);
				currentPoly = null;
				currentContour = null;
			}
		}

		public override void LmbDown(InputHandler input)
		{
			if (!Enabled)
				return;
			Point2 index = angleControl.GetClosestIndexAtMousePos(input.MousePos);
			if (currentPoly == null)
			{
				currentPoly = new Polygon();
				currentContour = currentPoly.CreateContour();
				currentContour.AddVertex(index.Vector2);
				currentContour.Closed = false;
				OverlapConstraint oc = angleControl.GetOrGenerateOverlapConstraint();
				currentTarget = overPolygon ? oc.overPolygons : oc.underPolygons;
				currentTarget.Add(currentPoly);
			}
			else if (currentContour.LastVertex.pos.Point2 != index)
			{
				// A click back on the first vertex closes the polygon and ends the tool.
				if (currentContour.vertices[0].pos.Point2 == index)
				{
					currentContour.Closed = true;
					currentPoly.GenerateEdges();
					currentPoly.Tesselate();
					currentPoly = null;
					currentContour = null;
					if (overPolygon)
						Program.window.angleControlPanel.addOverPolygonCheckBox.Checked = false;
					else
						Program.window.angleControlPanel.addUnderPolygonCheckBox.Checked = false;
				}
				else
				{
					currentContour.AddVertex(index.Vector2);
					currentPoly.GenerateEdges();
					currentPoly.Tesselate();
				}
			}
			Program.window.InvalidateAngleControl();
			Program.window.InvalidateView();
		}
	}
}
