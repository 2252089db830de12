/*
 * Hint tool for placing colored hint points on the one selected stroke at the current index. A
 * left press or drag sets the hint of the color chosen in the combo box at the mouse position, and
 * a right press removes that color's hint. Render draws each hint at the current index, linked to
 * the nearest vertex of the stroke's smoothed polygon. The tool needs exactly one selected stroke.
 * Enabling it without one, or changing the selection while it is active, switches back to the
 * pointer tool.
 */
using System.Linq;
using MelsaTor;
using System.Drawing;
using System.Windows.Forms;

namespace PhysicsTestbed
{
    public class HintsTool : Tool
    {
        public const double EDIT_HANDLE_DISTANCE = 10;

        public override void Initialize()
        {
            base.Initialize();
            // Subscribed once at initialization, so any selection change while the tool is active
            // sends the user back to the pointer tool.
            Program.window.SelectedStrokesChanged += window_SelectedStrokesChanged;
        }

        void window_SelectedStrokesChanged()
        {
            if (Enabled)
                Program.window.toolsPanel.pointerToolRadioButton.Checked = true;
        }

        public override void OnEnable()
        {
            // With zero or several strokes selected, the tool refuses to start and hands control
            // back to the pointer tool.
            if (Program.window.SelectedStrokeInstances.Count != 1)
            {
                MessageBox.Show("Select exactly one stroke before using the hints tool");
                Program.window.toolsPanel.pointerToolRadioButton.Checked = true;
                return;
            }
            
            Program.window.InvalidateView();
        }

        public override void OnDisable()
        {
            // Redraws only when one stroke is selected, since hints are drawn only in that case.
            if (Program.window.SelectedStrokeInstances.Count != 1)
                return;
            Program.window.InvalidateView();
        }

        public override void LmbDown(InputHandler input)
        {
            if (!Enabled)
                return;

            if (Program.window.SelectedStrokeInstances.Count != 1)
                return;

            StrokeInstance s = Program.window.SelectedStrokeInstances[0];

            if (s.strokeFrame != null)
            {
                // Hints are edited only when the current index is unchanged by converting it to
                // Point2 and back, and only for a stroke with a spline.
                if (Program.CurrentIndex.Point2.Vector2 == Program.CurrentIndex && s.spline != null)
                {
                    // The combo box's selected index is stored as the hint's color, so hint colors
                    // follow the order of the combo box items.
                    s.strokeFrame.SetHint(Program.CurrentIndex.Point2, Program.window.toolsPanel.hintColorComboBox.SelectedIndex, input.MouseWorldPos);
                    Program.window.InvalidateView();
                }
            }
        }

        public override void RmbDown(InputHandler input)
        {
            if (!Enabled)
                return;

            if (Program.window.SelectedStrokeInstances.Count != 1)
                return;

            StrokeInstance s = Program.window.SelectedStrokeInstances[0];

            if (s.strokeFrame != null)
            {
                // Removal uses the same index test but does not need a spline.
                if (Program.CurrentIndex.Point2.Vector2 == Program.CurrentIndex)
                {
                    s.strokeFrame.RemoveHint(Program.CurrentIndex.Point2, Program.window.toolsPanel.hintColorComboBox.SelectedIndex);
                    Program.window.InvalidateView();
                }
            }
        }

        /// <summary>
        /// Dragging with the left button held keeps moving the hint, with the same checks as
        /// LmbDown.
        /// </summary>
        public override void MouseMove(InputHandler input)
        {
            if (!Enabled || Program.window.SelectedStrokeInstances.Count != 1 || !input.LmbState)
                return;

            StrokeInstance s = Program.window.SelectedStrokeInstances[0];

            if (s.strokeFrame != null)
            {
                if (Program.CurrentIndex.Point2.Vector2 == Program.CurrentIndex && s.spline != null)
                {
                    s.strokeFrame.SetHint(Program.CurrentIndex.Point2, Program.window.toolsPanel.hintColorComboBox.SelectedIndex, input.MouseWorldPos);
                    Program.window.InvalidateView();
                }
            }
        }

        public void Render()
        {
            if (!Enabled || Program.window.SelectedStrokeInstances.Count != 1)
                return;

            StrokeInstance s = Program.window.SelectedStrokeInstances[0];

            if (s.strokeFrame != null && Program.CurrentIndex.Point2.Vector2 == Program.CurrentIndex)
            {
                // Only the hint view whose index equals the current index is drawn.
                HintView h = s.strokeFrame.hintViews.FirstOrDefault(h2 => h2.index == Program.CurrentIndex.Point2);
                if (h != null)
                {
                    foreach (Hint hint in h.hints)
                    {
                        if (s.spline != null)
                        {
                            // Each hint is tied by a line to the nearest vertex of the stroke's
                            // smoothed polygon.
                            Vector2 closestPoint = s.spline.SmoothPolygon.FindClosestVertex(hint.position).pos;
                            
                            sGl.DrawLine(closestPoint, Color.CornflowerBlue, hint.position, Color.CornflowerBlue);
                            // A radius-7 black circle under a radius-5 colored one leaves a 2-unit
                            // black ring around each hint.
                            sGl.DrawCircle(Color.Black, hint.position, 7);
                            // The color is looked up by the name text of the combo box item at the
                            // hint's color index.
                            sGl.DrawCircle(Color.FromName(Program.window.toolsPanel.hintColorComboBox.Items[hint.color].ToString()), hint.position, 5);
                        }
                    }
                }
            }
        }
    }
}
