/*
 * Hosts the angle control beside tabs of tools for orientation, default visibility and default
 * overlap of the selected strokes. Each toggle button enables one tool and clears its siblings, so
 * at most one tool per tab is on. Radio handlers write defaults into the selection only while
 * their tab is shown with the right selection size, which the tab-change handler also guards.
 * Edits end by redrawing the angle view and the timeline.
 */
using System;
using System.Windows.Forms;

namespace PhysicsTestbed
{
    public partial class AngleControlPanel : BasePanel
    {
        public AngleControlPanel()
        {
            InitializeComponent();
            // Window events and tool setup wait for Shown, so Program.window and its animation
            // panel's timeline must exist by the time the panel first appears.
            Shown += new EventHandler(AngleControlPanel_Shown);
        }

        void AngleControlPanel_Shown(Object sender, EventArgs e)
        {
            Program.window.SelectedStrokesChanged += new SelectionChangedDelegate(window_SelectedStrokesChanged);
            Program.window.animationPanel.timeline.CurrentFrameChanged += new CurrentFrameChangedDelegate(timeline_CurrentFrameChanged);

            // The input handler is bound to the angle control first, since every tool is
            // initialised from it.
            angleControlInput.Initialize(angleControl);
            addOverPolygonTool.Initialize(angleControlInput);
            addUnderPolygonTool.Initialize(angleControlInput);
            // The under tool is the same over-polygon tool type; clearing overPolygon after its
            // Initialize makes it add under polygons.
            addUnderPolygonTool.overPolygon = false;
            removeOverlapPolygonTool.Initialize(angleControlInput);
            toggleHysteresisTool.Initialize(angleControlInput);
            addVisibilityPolygonTool.Initialize(angleControlInput);
            removeVisibilityPolygonTool.Initialize(angleControlInput);
        }

        void timeline_CurrentFrameChanged()
        {
            InvalidateRenderBox();
        }

        void window_SelectedStrokesChanged()
        {
            // When this changes the tab, tabControl1_SelectedIndexChanged runs, accepts the
            // orientation tab and redraws.
            controlsTabControl.SelectedTab = orientationTabPage;
            // The polygon tools act on the selection, so they end with it; the default radios are
            // loaded from the new one while the orientation tab shows, so loading writes nothing.
            addVisibilityPolygonCheckBox.Checked = removeVisibilityPolygonCheckBox.Checked = false;
            addOverPolygonCheckBox.Checked = addUnderPolygonCheckBox.Checked = removeOverlapPolygonCheckBox.Checked = false;
            if (Program.window.SelectedStrokes.Count == 1)
                (Program.window.SelectedStrokes[0].visibilityConstraint.defaultType == VisibilityConstraint.DefaultVisibility.Visible ? defaultVisibleRadioButton : defaultInvisibleRadioButton).Checked = true;
            if (Program.window.SelectedStrokes.Count == 2)
            {
                OverlapConstraint overlap = angleControl.GetOverlapConstraint();
                // Two strokes without an overlap constraint show as 3D position, and selecting
                // them creates none.
                OverlapConstraint.DefaultType type = overlap == null ? OverlapConstraint.DefaultType.Default3D : overlap.defaultType;
                (type == OverlapConstraint.DefaultType.Over ? overlapDefaultOverRadioButton : type == OverlapConstraint.DefaultType.Under ? overlapDefaultUnderRadioButton : overlapDefault3DRadioButton).Checked = true;
            }
        }

        public void InvalidateRenderBox()
        {
            // Shared redraw: marks the window's angle render box stale, repaints the angle control
            // and its children, then invalidates the timeline.
            Program.window.angleRenderBoxInvalid = true;
            angleControl.Invalidate(true);
            Program.window.InvalidateTimeline();
        }

        private void addOverPolygonCheckBox_CheckChanged(object sender, EventArgs e)
        {
            // Checking this unchecks the other two buttons, whose handlers then disable their
            // tools; unchecking touches nothing else.
            addOverPolygonTool.Enabled = addOverPolygonCheckBox.Checked;
            if (((CheckBox)sender).Checked)
            {
                removeOverlapPolygonCheckBox.Checked = false;
                addUnderPolygonCheckBox.Checked = false;
            }
        }

        private void addUnderPolygonCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            addUnderPolygonTool.Enabled = addUnderPolygonCheckBox.Checked;
            if (((CheckBox)sender).Checked)
            {
                addOverPolygonCheckBox.Checked = false;
                removeOverlapPolygonCheckBox.Checked = false;
            }
        }

        private void removeOverlapPolygonCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            removeOverlapPolygonTool.Enabled = removeOverlapPolygonCheckBox.Checked;
            if (((CheckBox)sender).Checked)
            {
                addOverPolygonCheckBox.Checked = false;
                addUnderPolygonCheckBox.Checked = false;
            }
        }

        private void overlapDefaultCheckChanged(object sender, EventArgs e)
        {
            // Both the radio being unchecked and the one being checked fire this, so one click
            // runs it twice; only the overlap tab with exactly two selected strokes writes.
            if (controlsTabControl.SelectedTab == overlapTabPage && Program.window.SelectedStrokes.Count == 2)
            {
                if (overlapDefault3DRadioButton.Checked)
                {
                    // Choosing 3D position only updates an existing constraint, whereas Over and
                    // Under generate one when it is missing.
                    if (Program.window.angleControlPanel.angleControl.GetOverlapConstraint() != null)
                    {
                        Program.window.angleControlPanel.angleControl.GetOverlapConstraint().defaultType = OverlapConstraint.DefaultType.Default3D;
                    }
                }
                else if (overlapDefaultOverRadioButton.Checked)
                {
                    Program.window.angleControlPanel.angleControl.GetOrGenerateOverlapConstraint().defaultType = OverlapConstraint.DefaultType.Over;
                }
                else if (overlapDefaultUnderRadioButton.Checked)
                {
                    Program.window.angleControlPanel.angleControl.GetOrGenerateOverlapConstraint().defaultType = OverlapConstraint.DefaultType.Under;
                }
            }
            // Redraws run even when nothing was written, such as while a new selection is being
            // loaded.
            InvalidateRenderBox();
            Program.window.InvalidateView();
        }

        private void DefaultVisibility_CheckedChanged(object sender, EventArgs e)
        {
            // Like the overlap radios, both visibility radios fire this; only the visibility tab
            // with one selected stroke writes, and any state but Visible checked is stored as
            // Invisible.
            if (controlsTabControl.SelectedTab == visibilityTabPage && Program.window.SelectedStrokes.Count == 1)
            {
                if (defaultVisibleRadioButton.Checked)
                {
                    Program.window.SelectedStrokes[0].visibilityConstraint.defaultType = VisibilityConstraint.DefaultVisibility.Visible;
                }
                else
                {
                    Program.window.SelectedStrokes[0].visibilityConstraint.defaultType = VisibilityConstraint.DefaultVisibility.Invisible;
                }
            }
            InvalidateRenderBox();
            Program.window.InvalidateView();
        }

        private void addVisibilityPolygonCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The two visibility tool buttons exclude each other the same way the overlap buttons
            // do.
            addVisibilityPolygonTool.Enabled = ((CheckBox)sender).Checked;
            if (((CheckBox)sender).Checked)
            {
                removeVisibilityPolygonCheckBox.Checked = false;
            }
        }

        private void removeVisibilityPolygonCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            removeVisibilityPolygonTool.Enabled = ((CheckBox)sender).Checked;
            if (((CheckBox)sender).Checked)
            {
                addVisibilityPolygonCheckBox.Checked = false;
            }
        }

        private void AngleControlPanel_Load(object sender, EventArgs e)
        {

        }

        private void angleControl_Load(object sender, EventArgs e)
        {

        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // These guards count SelectedStrokeInstances, while the radio handlers count
            // SelectedStrokes. Resetting to the orientation tab re-enters this handler, which
            // passes and redraws before this call redraws again.
            if (controlsTabControl.SelectedTab == visibilityTabPage && Program.window.SelectedStrokeInstances.Count != 1)
            {
                MessageBox.Show("Select only one stroke to edit visibility", "Error");
                controlsTabControl.SelectedTab = orientationTabPage;
            }
            else if(controlsTabControl.SelectedTab == overlapTabPage && Program.window.SelectedStrokeInstances.Count != 2)
            {
                MessageBox.Show("Select exactly two strokes to edit overlap", "Error");
                controlsTabControl.SelectedTab = orientationTabPage;
            }
            Program.window.InvalidateAngleControl();
        }

        private void fullGridCheckBox_CheckedChanged_1(object sender, EventArgs e)
        {
            angleControl.FullGrid = fullGridCheckBox.Checked;
            // Full 360° doubles the container and shifts the tabs right by the old width;
            // unchecking halves it back. From the designer layout, width 296 with tabs at 312
            // becomes 592 with tabs at 608, then 296 and 312 again.
            if (fullGridCheckBox.Checked)
            {
                int width = angleControlContainer.Width;
                angleControlContainer.Width += angleControlContainer.Width;
                controlsTabControl.Left += width;
            }
            else
            {
                int widthToSubtract = angleControlContainer.Width / 2;
                angleControlContainer.Width -= angleControlContainer.Width / 2;
                controlsTabControl.Left -= widthToSubtract;
            }

            Program.window.InvalidateAngleControl();
        }

        private void toggleHysteresisCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // With nothing selected the check is refused; setting Checked to false re-enters this
            // handler, which disables the tool, and the return skips the rest.
            if (toggleHysteresisCheckBox.Checked && Program.window.SelectedStrokes.Count == 0)
            {
                MessageBox.Show("Must have at least one stroke selected to toggle hysteresis");
                toggleHysteresisCheckBox.Checked = false;
                return;
            }
            toggleHysteresisTool.Enabled = toggleHysteresisCheckBox.Checked;
        }
    }
}
