/*
 * Left-clicking near a spline handle of a selected stroke flips that handle between sharp and
 * smooth. The stroke's polygon is then rebuilt, passed back into the stroke instance for the
 * current frame and orientation, and the view is redrawn.
 */
using System.Linq;
using MelsaTor;

namespace PhysicsTestbed
{
    public class ChangeHandleTypeTool : Tool
    {
        public const double EDIT_HANDLE_DISTANCE = 10;
        
        public override void LmbDown(InputHandler input)
        {
            if (!Enabled)
                return;

            if (Program.window.SelectedStrokes.Count == 0)
                return;

            // Only strokes with a spline are searched. The 10-pixel radius is divided by zoom to
            // get world units, so at zoom 2 a handle must lie within 5 units.
            HandleInstance handle =
                Program.window.SelectedStrokeInstances.Where(s => s.spline != null).SelectMany(s => s.handles).
                ArgMinCutoff(h => h.handle.position.Distance(input.MouseWorldPos), EDIT_HANDLE_DISTANCE / input.Zoom);

            if (handle != null)
            {
                // Any type other than Sharp becomes Sharp; only Sharp becomes Smooth.
                if (handle.handle.smoothingType == Spline.SmoothingType.Sharp)
                    handle.handle.smoothingType = Spline.SmoothingType.Smooth;
                else
                    handle.handle.smoothingType = Spline.SmoothingType.Sharp;

                // The polygon is rebuilt before ReceiveSpline so the stroke instance gets the new
                // shape.
                handle.strokeInstance.spline.GeneratePolygon();
                handle.strokeInstance.ReceiveSpline(handle.strokeInstance.spline, Program.CurrentFrame, Program.CurrentOrientation);
                Program.window.InvalidateView();
            }
        }
    }
}
