/*
 * Pans the view by dragging with the left button. The press records the screen position, and each
 * move shifts the view center by the screen delta divided by zoom, then makes the new position the
 * reference.
 */
using MelsaTor;
using System.Windows.Forms;

namespace PhysicsTestbed
{
    public class PanTool : Tool
    {
        Vector2 panStart = Vector2.ZERO;

        public override void OnEnable()
        {
            Program.window.viewPanel.renderBox.Cursor = Cursors.SizeAll;
        }
        public override void OnDisable()
        {
            Program.window.viewPanel.renderBox.Cursor = Cursors.Default;
        }

        public override void LmbDown(InputHandler input)
        {
            if (!Enabled)
                return;

            // Panning starts only if no other tool owns the mouse.
            if (input.MouseOwner != null)
                return;

            input.MouseOwner = this;
            panStart = input.MousePos;
        }

        public override void MouseMove(InputHandler input)
        {
            if (input.LmbState)
            {
                if (input.MouseOwner != this)
                    return;


                // Dividing by zoom turns pixels into world units. Dragging 20 pixels right at zoom
                // 2 moves the center 10 units left, so the content follows the cursor.
                Program.window.viewPanel.ScreenCenter -= (input.MousePos - panStart) / Program.window.viewPanel.Zoom;
                Program.window.InvalidateView();

                // The reference resets each move so the next delta covers only new movement.
                panStart = input.MousePos;
            }
        }
    }
}
