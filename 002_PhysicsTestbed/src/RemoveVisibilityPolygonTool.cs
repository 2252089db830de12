/*
 * A single click in the angle control deletes, from the first selected stroke's visibility
 * constraint, every toggle polygon that has a vertex at the clicked grid index. The angle control
 * is then redrawn and the tool's checkbox cleared, so each activation deletes at most one click's
 * worth of polygons.
 */
using System.Linq;
using MelsaTor;
using System.Windows.Forms;

namespace PhysicsTestbed
{
    public class RemoveVisibilityPolygonTool : Tool
    {
        public Polygon currentPoly;
        public Contour2 currentContour;
        AngleControl angleControl;

        public override void Initialize()
        {
            // Cached at initialization; LmbDown relies on it.
            angleControl = Program.window.angleControlPanel.angleControl;
        }

        public override void LmbDown(InputHandler input)
        {
            if (!Enabled)
                return;

            Point2 index = angleControl.GetClosestIndexAtMousePos(input.MousePos);
            // Requires at least one selected stroke. Every polygon with any vertex at the index is
            // removed, not only the first.
            Program.window.SelectedStrokes[0].visibilityConstraint.togglePolygons.RemoveAll(
                p => p.vertices.Any(v => v.pos.Point2 == index));
            Program.window.InvalidateAngleControl();
            // Unchecking the box ends the tool after one use.
            Program.window.angleControlPanel.removeVisibilityPolygonCheckBox.Checked = false;
        }
    }
}
