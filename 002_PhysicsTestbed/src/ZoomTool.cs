/*
 * Click-to-zoom tool. A left or right press takes the mouse only when no one else holds it,
 * centres the view on the clicked world point and zooms: left zooms in, right zooms out, and Alt
 * swaps them.
 */
using MelsaTor;

namespace PhysicsTestbed
{
    public class ZoomTool : Tool
    {
        public override void LmbDown(InputHandler input)
        {
            if (Enabled && input.MouseOwner == null)
            {
                input.MouseOwner = this;
                Program.window.viewPanel.ScreenCenter = input.MouseWorldPos;
                // The equality test means Alt alone reverses the zoom; Alt combined with another
                // modifier does not.
                if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Alt)
                {
                    Program.window.viewPanel.ZoomOut();
                }
                else
                {
                    Program.window.viewPanel.ZoomIn();
                }
            }
        }

        public override void RmbDown(InputHandler input)
        {
            if (Enabled && input.MouseOwner == null)
            {
                input.MouseOwner = this;
                Program.window.viewPanel.ScreenCenter = input.MouseWorldPos;
                if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Alt)
                {
                    Program.window.viewPanel.ZoomIn();
                }
                else
                {
                    Program.window.viewPanel.ZoomOut();
                }
            }
        }
    }
}
