/*
 * Pointer tool for selecting strokes and dragging them or their handles. A left press claims the
 * mouse, picks the nearest stroke within a zoom-scaled radius, and changes the selection by
 * modifier key. If the click also lands near an already selected stroke, it picks drag mode: the
 * whole edge, or one spline handle if one is close. MouseMove then moves the mouse delta since the
 * last event onto the grabbed geometry while the left button stays down and this tool owns the
 * mouse.
 */
using System.Linq;
using MelsaTor;
using System.Windows.Forms;

namespace PhysicsTestbed
{
    public class HandlePointerTool : Tool
    {
        public const double SELECT_DISTANCE = 10;
        public const double HANDLE_SELECT_DISTANCE = 10;
        public Vector2 lastMouseWorldPos = Vector2.ZERO;

        /// <summary>
        /// Set on each press and read by MouseMove; GrabbedHandle also requires grabbedHandle to be
        /// set.
        /// </summary>
        Mode mode;
        HandleInstance grabbedHandle;

        public override void OnEnable()
        {
            Program.window.viewPanel.renderBox.Cursor = Cursors.Arrow;
        }

        public override void OnDisable()
        {
            Program.window.viewPanel.renderBox.Cursor = Cursors.Default;
        }

        public override void LmbDown(InputHandler input)
        {
            if (!Enabled)
                return;

            // Another tool already owns this press, so this one stays out of it.
            if (input.MouseOwner != null)
                return;

            input.MouseOwner = this;
            lastMouseWorldPos = input.MouseWorldPos;
            // A press grabs nothing until the second pick below says so.
            mode = Mode.Selected;

            // Picks the nearest stroke instance within 10 pixels, scaled by zoom into world units.
            StrokeInstance selected = Program.window.StrokeInstances.ArgMinCutoff(
                s => s.renderedPolygon.Distance(input.MouseWorldPos), SELECT_DISTANCE / input.Zoom);

            // A click on empty space clears the whole selection.
            if (selected == null)
            {
                Program.window.SelectedStrokes.Clear();
                Program.window.UpdateSelectedStrokes();
                return;
            }
            
            // Modifiers are compared for equality, so a combination such as Shift+Control matches
            // none of these branches and is handled as a plain click.
            if (Control.ModifierKeys == Keys.Shift)
            {
                if (!selected.selected)
                    selected.Select();
                return;
            }
            else if (Control.ModifierKeys == Keys.Control)
            {
                if (selected.selected)
                    selected.Deselect();
                else
                    selected.Select();
                return;
            }
            else if (Control.ModifierKeys == Keys.Alt)
            {
                if (selected.selected)
                    selected.Deselect();
                return;
            }

            // Second pick, this time only among selected strokes: a hit there starts a drag
            // instead of changing the selection.
            StrokeInstance selectedEdge = Program.window.SelectedStrokeInstances.ArgMinCutoff(
                s => s.renderedPolygon.Distance(input.MouseWorldPos), SELECT_DISTANCE / input.Zoom);

            // The clicked stroke was not selected, so it replaces the current selection.
            if (selectedEdge == null)
            {
                Program.window.SelectedStrokes.Clear();
                selected.Select();
                mode = Mode.Selected;
                return;
            }

            mode = Mode.GrabbedEdge;

            if (selectedEdge.spline != null)
            {
                // A handle close enough turns the edge drag into a drag of just that handle.
                grabbedHandle = selectedEdge.handles.ArgMinCutoff(h => h.handle.position.Distance(input.MouseWorldPos), HANDLE_SELECT_DISTANCE / input.Zoom);
                if (grabbedHandle != null)
                    mode = Mode.GrabbedHandle;
            }
        }

        public override void MouseMove(InputHandler input)
        {
            if (input.LmbState)
            {
                if (input.MouseOwner != this)
                    return;

                if (Program.window.SelectedStrokes.Count == 0)
                    return;

                if (mode == Mode.GrabbedEdge)
                {
                    // The edge drag moves handles, smoothed vertices and triangle vertices by the
                    // same delta, so the spline keeps its shape without being rebuilt. For
                    // example, a move from (10,10) to (13,8) shifts every point by (3,-2).
                    foreach (StrokeInstance selectedStroke in Program.window.SelectedStrokeInstances)
                    {
                        Spline spline = selectedStroke.spline;

                        if (spline != null)
                        {
                            foreach (Spline.Handle h in spline.handles)
                                h.position += input.MouseWorldPos - lastMouseWorldPos;

                            foreach (Vertex2 v in spline.SmoothPolygon.vertices)
                                v.pos += input.MouseWorldPos - lastMouseWorldPos;

                            foreach (Polygon p in spline.SmoothPolygon.tesselatedTriangles)
                                foreach (Vertex2 v in p.vertices)
                                    v.pos += input.MouseWorldPos - lastMouseWorldPos;

                            selectedStroke.ReceiveSpline(spline, Program.CurrentFrame, Program.CurrentOrientation);
                        }
                    }

                    Program.window.InvalidateView();
                }
                else if (mode == Mode.GrabbedHandle)
                {
                    // Only one handle moves, so the smoothed polygon must be rebuilt from the
                    // handles.
                    grabbedHandle.handle.position += input.MouseWorldPos - lastMouseWorldPos;
                    grabbedHandle.strokeInstance.spline.GeneratePolygon();
                    grabbedHandle.strokeInstance.ReceiveSpline(grabbedHandle.strokeInstance.spline, Program.CurrentFrame, Program.CurrentOrientation);
                    Program.window.InvalidateView(true);
                }

                Program.window.InvalidateTimeline();

                // The reference point moves after each step so each delta covers only the latest
                // movement.
                lastMouseWorldPos = input.MouseWorldPos;
            }
        }

        enum Mode { Selected, GrabbedEdge, GrabbedHandle }
    }
}
