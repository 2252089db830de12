using System.Collections.Generic;
using System.Windows.Forms;
using MelsaTor;

namespace PhysicsTestbed
{
	public class AddVisibilityPolygonTool : Tool
	{
		public Polygon currentPoly = null;
		public Contour2 currentContour = null;
		List<Polygon> currentTarget = null;
		private AngleControl angleControl = null;

		public override void Initialize()
		{
			angleControl = Program.window.angleControlPanel.angleControl;
		}

		/// <summary>
		/// The list a new polygon joins: the first selected stroke's toggle polygons.
		/// </summary>
		protected virtual List<Polygon> TargetPolygons()
		{
			return Program.window.SelectedStrokes[0].visibilityConstraint.togglePolygons;
		}

		/// <summary>
		/// The button that turned this tool on; completing a polygon unchecks it.
		/// </summary>
		protected virtual CheckBox ToolCheckBox
		{
			get { return Program.window.angleControlPanel.addVisibilityPolygonCheckBox; }
		}

		/// <summary>
		/// An unfinished polygon is taken back off the stroke it was added to so that no open
		/// contour remains in its toggle list.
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
				// The polygon joins the first selected stroke at once, while still open, so it is
				// drawn as it is built.
				currentTarget = TargetPolygons();
				currentTarget.Add(currentPoly);
			}
			else
			{
				Vertex2 firstVertex = currentContour.vertices[0];
				Vertex2 lastVertex = currentContour.LastVertex;
				// A click on the last vertex again is ignored, so a vertex is never added twice in
				// a row.
				if (lastVertex.pos.Point2 != index)
				{
					// A click back on the first vertex closes the contour and completes the
					// polygon.
					if (firstVertex.pos.Point2 == index)
					{
						currentContour.Closed = true;
						currentPoly.GenerateEdges();
						currentPoly.Tesselate();
						currentPoly = null;
						currentContour = null;
						ToolCheckBox.Checked = false;
					}
					else
					{
						currentContour.AddVertex(index.Vector2);
						currentPoly.GenerateEdges();
						currentPoly.Tesselate();
					}
				}
			}
			Program.window.InvalidateAngleControl();
			Program.window.InvalidateView();
		}
	}
}
