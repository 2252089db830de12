/*
 * Clicking and dragging over the angle control adds or removes hysteresis blocks on the one
 * selected stroke. The press sets the mode for the whole drag. Clicking an existing block removes
 * it and makes the drag remove blocks. Clicking anywhere else adds a block and makes the drag add
 * them. Moves then apply only that mode, so sweeping back over a box never flips it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelsaTor;

namespace PhysicsTestbed
{
    public class ToggleHysteresisTool : Tool
    {
        public Polygon currentPoly;
        public Contour2 currentContour;
        AngleControl angleControl;

        public enum Mode
        {
            Adding,
            Removing,
        }

        public Mode mode;

        public override void Initialize()
        {
            // LmbDown and MouseMove dereference this cached control, so Initialize must run before
            // any input reaches the tool.
            angleControl = Program.window.angleControlPanel.angleControl;
        }

        public override void LmbDown(InputHandler input)
        {
            if (!Enabled)
                return;

            // A press acts only when no other tool holds the mouse and exactly one stroke is
            // selected. Claiming MouseOwner here keeps later drag moves tied to this tool.
            if (input.MouseOwner == null && Program.window.SelectedStrokes.Count == 1)
            {
                input.MouseOwner = this;
                // Determine if we clicked on an already-existing hysteresis box
                Point2 block = angleControl.GetClosestBoxIndexAtMousePos(input.MousePos);
                if (Program.window.SelectedStrokes[0].hysteresisBlocks.Contains(block))
                {
                    Program.window.SelectedStrokes[0].hysteresisBlocks.Remove(block);
                    mode = Mode.Removing;
                }
                // If not, add it
                else
                {
                    mode = Mode.Adding;
                    Program.window.SelectedStrokes[0].hysteresisBlocks.Add(block);
                }
                Program.window.InvalidateAngleControl();
                Program.window.InvalidateView();
            }
        }

        public override void MouseMove(InputHandler input)
        {
            if (!Enabled)
                return;

            if (input.LmbState && input.MouseOwner == this)
            {
                // Each move maps the cursor to the nearest grid box. Moving within one box gives
                // the same index again, so the membership checks below skip it and no duplicate is
                // added.
                Point2 block = angleControl.GetClosestBoxIndexAtMousePos(input.MousePos);
                if (mode == Mode.Removing)
                {
                    if (Program.window.SelectedStrokes[0].hysteresisBlocks.Contains(block))
                        Program.window.SelectedStrokes[0].hysteresisBlocks.Remove(block);
                }
                else if (mode == Mode.Adding)
                {
                    if (!Program.window.SelectedStrokes[0].hysteresisBlocks.Contains(block))
                        Program.window.SelectedStrokes[0].hysteresisBlocks.Add(block);
                }
                Program.window.InvalidateAngleControl(true);
                Program.window.InvalidateView();
            }
        }
    }
}
