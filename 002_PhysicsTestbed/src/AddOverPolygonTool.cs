using System.Collections.Generic;
using System.Windows.Forms;
using MelsaTor;

namespace PhysicsTestbed
{
	/// <summary>
	/// Builds a polygon on the angle grid, as AddVisibilityPolygonTool does, into the selected
	/// pair's overlap constraint: its over polygons, or its under polygons when overPolygon is
	/// false.
	/// </summary>
	public class AddOverPolygonTool : AddVisibilityPolygonTool
	{
		public bool overPolygon = true;

		protected override List<Polygon> TargetPolygons()
		{
			OverlapConstraint oc = Program.window.angleControlPanel.angleControl.GetOrGenerateOverlapConstraint();
			return overPolygon ? oc.overPolygons : oc.underPolygons;
		}

		protected override CheckBox ToolCheckBox
		{
			get
			{
				AngleControlPanel panel = Program.window.angleControlPanel;
				return overPolygon ? panel.addOverPolygonCheckBox : panel.addUnderPolygonCheckBox;
			}
		}
	}
}
