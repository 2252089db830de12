/*
 * Edits the strokes selected in Program.window: their colors, line thickness, name, shape Boolean
 * expression, Z-order partner, mirror and rotate flags and key views. window_SelectedStrokeChanged
 * copies values from the selection into the controls. The other handlers write control values into
 * every selected stroke and invalidate the view; flags that move points also call UpdatePoints or
 * CalculatePosition and redraw the angle control. Most write handlers return at once while
 * Program.window.Refreshing is set, and the text handlers ignore "...", which marks values that
 * differ across the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MelsaTor;
using Orientation = MelsaTor.Orientation;

namespace PhysicsTestbed
{
	public partial class StrokePanel : BasePanel
    {
        public StrokePanel()
        {
            InitializeComponent();
			// The selection, color box and thickness events are wired only when Shown is raised,
			// so before that those controls react to nothing.
			this.Shown += StrokePanel_Shown;
        }

		void StrokePanel_Shown(object sender, EventArgs e)
		{
			// The controls are first filled on the next selection change, not at subscription
			// time.
			Program.window.SelectedStrokesChanged += window_SelectedStrokeChanged;
			this.fillColorBox.Click += fillColorBox_Click;
			this.strokeColorBox.Click += strokeColorBox_Click;
			// SelectionChangeCommitted is raised only by a user choice, so the SelectedIndex
			// assignments in window_SelectedStrokeChanged don't write thickness back to strokes.
			this.lineThicknessComboBox.SelectionChangeCommitted += lineThicknessComboBox_SelectionChangeCommitted;
		}

		/// <summary>
		/// The combo index is the thickness itself: picking item "4" (index 4) sets lineThickness
		/// to 4 on every selected stroke. With no selection only an error box appears.
		/// </summary>
		void lineThicknessComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (Program.window.SelectedStrokes.Count == 0)
			{
				MessageBox.Show("Select a stroke first.", "Error");
			}
			else
			{
				foreach (Stroke selectedStroke in Program.window.SelectedStrokes)
				{
					selectedStroke.lineThickness = lineThicknessComboBox.SelectedIndex;
				}
				Program.window.InvalidateView();
			}
		}

		void strokeColorBox_Click(object sender, EventArgs e)
		{
			if (Program.window.SelectedStrokes.Count == 0)
			{
				MessageBox.Show("Select a stroke first.", "Error");
			}
			else
			{
				// Build list of existing colors for the custom list
				List<MyColor> existingColors = new List<MyColor>();
				// Gathers each distinct line and fill color of all parts, so the dialog offers
				// them as custom colors; Contains uses MyColor equality to drop duplicates.
				foreach (Billboard billboard in Program.window.parts)
				{
					foreach (Stroke stroke in billboard.strokes)
					{
						if (!existingColors.Contains(stroke.lineColor))
							existingColors.Add(stroke.lineColor);
						if (!existingColors.Contains(stroke.fillColor))
							existingColors.Add(stroke.fillColor);
					}
				}

				System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
				// CustomColors takes ints in the dialog's 0x00BBGGRR order, hence BGR.
				colorDialog.CustomColors = existingColors.Select(c => c.BGR).ToArray();
				System.Windows.Forms.DialogResult result = colorDialog.ShowDialog();
				if (result != System.Windows.Forms.DialogResult.OK)
				{
					return;
				}

				foreach (Stroke selectedStroke in Program.window.SelectedStrokes)
				{
					selectedStroke.lineColor = colorDialog.Color;
				}

				this.strokeColorBox.BackColor = colorDialog.Color;
				Program.window.InvalidateView();
			}
		}

		/// <summary>
		/// Same flow as strokeColorBox_Click, but it writes fillColor and repaints fillColorBox;
		/// both dialogs offer the same list of line and fill colors.
		/// </summary>
		void fillColorBox_Click(object sender, EventArgs e)
		{
			if (Program.window.SelectedStrokes.Count == 0)
			{
				MessageBox.Show("Select a stroke first.", "Error");
			}
			else
			{
				// Build list of existing colors for the custom list
				List<MyColor> existingColors = new List<MyColor>();
				foreach (Billboard billboard in Program.window.parts)
				{
					foreach (Stroke stroke in billboard.strokes)
					{
						if (!existingColors.Contains(stroke.lineColor))
							existingColors.Add(stroke.lineColor);
						if (!existingColors.Contains(stroke.fillColor))
							existingColors.Add(stroke.fillColor);
					}
				}

				System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
				colorDialog.CustomColors = existingColors.Select(c => c.BGR).ToArray();
				System.Windows.Forms.DialogResult result = colorDialog.ShowDialog();
				if (result != System.Windows.Forms.DialogResult.OK)
				{
					return;
				}

				foreach (Stroke selectedStroke in Program.window.SelectedStrokes)
				{
					selectedStroke.fillColor = colorDialog.Color;
				}

				this.fillColorBox.BackColor = colorDialog.Color;
				Program.window.InvalidateView();
			}
		}

		void window_SelectedStrokeChanged()
		{
			// Colors, thickness and name show only for a single stroke. With none or several
			// selected, the boxes turn transparent, thickness shows index 5 and the name box is
			// cleared and disabled.
			if (Program.window.SelectedStrokes.Count == 1)
			{
				this.fillColorBox.BackColor = Program.window.SelectedStrokes[0].fillColor.SystemDrawingColor;
				this.strokeColorBox.BackColor = Program.window.SelectedStrokes[0].lineColor.SystemDrawingColor;
				// Thickness is rounded to the nearest item, e.g. 2.6 gives index 3; Math.Round
				// sends exact halves to the even neighbor, so 2.5 gives 2.
				this.lineThicknessComboBox.SelectedIndex = (int)Math.Round(Program.window.SelectedStrokes[0].lineThickness);
				this.nameTextBox.Text = Program.window.SelectedStrokes[0].name;
				this.nameTextBox.Enabled = true;
			}
			else
			{
				this.fillColorBox.BackColor = System.Drawing.Color.Transparent;
				this.strokeColorBox.BackColor = System.Drawing.Color.Transparent;
				lineThicknessComboBox.SelectedIndex = 5;
				this.nameTextBox.Text = "";
				this.nameTextBox.Enabled = false;
			}

			if (Program.window.SelectedStrokes.Count == 0)
			{
				this.shapeCSGTextBox.Enabled = false;
				this.shapeCSGTextBox.Text = "";
				this.sameZOrderTextBox.Enabled = false;
				this.sameZOrderTextBox.Text = "";
			}
			else
			{
				this.shapeCSGTextBox.Enabled = true;
				// Strokes that differ show "..." instead. Setting Text raises TextChanged, which
				// skips "..." and otherwise, unless Refreshing is set, writes the shown value back
				// to every selected stroke.
				if (Program.window.SelectedStrokes.AllSame(s => s.shapeCSG))
				{
					this.shapeCSGTextBox.Text = Program.window.SelectedStrokes[0].shapeCSG;
				}
				else
				{
					this.shapeCSGTextBox.Text = "...";
				}

				this.sameZOrderTextBox.Enabled = true;
				if (Program.window.SelectedStrokes.AllSame(s => s.sameZOrder))
				{
					this.sameZOrderTextBox.Text = Program.window.SelectedStrokes[0].sameZOrder;
				}
				else
				{
					this.sameZOrderTextBox.Text = "...";
				}
			}
		}

		private void deleteStrokeButton_Click(object sender, EventArgs e)
		{
			Program.window.DeleteCurrentStroke();
		}

		private void deleteKeyViewButton_Click(object sender, EventArgs e)
		{
			// Only Ctrl alone, with no other modifier, takes the bulk path: every primary key view
			// of every frame of each selected stroke is removed, except the three grid indices
			// kept below. Without it only the current pose is deleted.
			if (ModifierKeys == Keys.Control)
			{
				List<Triple<Stroke, int, Orientation>> posesToDelete = new List<Triple<Stroke, int, Orientation>>();
				foreach (Stroke stroke in Program.window.SelectedStrokes)
				{
					foreach (StrokeFrame frame in stroke.frames)
					{
						foreach (KeyView primaryPoint in frame.pointGroup.points.Where(p => p.type == KeyView.Type.Primary))
						{
							// don't delete origin points
							if (primaryPoint.index != new Point2(0, 0) && primaryPoint.index != new Point2(10, 0) && primaryPoint.index != new Point2(0, -5))
							{
								// A pose is named by its stroke, its frame number and the
								// orientation that the angle control's grid gives for the point's
								// index.
								posesToDelete.Add(new Triple<Stroke, int, Orientation>(stroke, frame.frameNo, Program.window.angleControlPanel.angleControl.grid.GetOrientationAtIndex(primaryPoint.index)));
							}
						}
					}
				}
				// Deletion runs after collection, so DeletePose is never called while frames and
				// points are still being enumerated.
				foreach (Triple<Stroke, int, Orientation> poseToDelete in posesToDelete)
				{
					poseToDelete.a.DeletePose(poseToDelete.b, poseToDelete.c);
				}
				Program.window.InvalidateView();
				Program.window.InvalidateAngleControl();
			}
			else
			{
				Program.window.DeleteCurrentPose();
			}
		}

		private void mirrorBottomToTopCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (Program.window.Refreshing) return;
			// The indeterminate state has no value to apply. After the flag changes, UpdatePoints
			// recomputes each stroke, then the angle control and view are redrawn.
			if (mirrorBottomToTopCheckBox.CheckState == CheckState.Indeterminate) return;
			if (Program.window.SelectedStrokes.Count > 0)
			{
				foreach (Stroke stroke in Program.window.SelectedStrokes)
				{
					stroke.mirrorBottomToTop = mirrorBottomToTopCheckBox.Checked;
					stroke.UpdatePoints();
				}
				Program.window.angleControlPanel.InvalidateRenderBox();
				Program.window.InvalidateView();
			}
		}

		private void mirrorFrontToBackCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (Program.window.Refreshing) return;
			if (mirrorFrontToBackCheckBox.CheckState == CheckState.Indeterminate) return;
			if (Program.window.SelectedStrokes.Count > 0)
			{
				foreach (Stroke stroke in Program.window.SelectedStrokes)
				{
					stroke.mirrorFrontToBack = mirrorFrontToBackCheckBox.Checked;
					stroke.UpdatePoints();
				}
				Program.window.angleControlPanel.InvalidateRenderBox();
				Program.window.InvalidateView();
			}
		}

		private void moveIn3DCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (Program.window.Refreshing) return;
			if (moveIn3DCheckBox.CheckState == CheckState.Indeterminate) return;
			if (Program.window.SelectedStrokes.Count > 0)
			{
				foreach (Stroke stroke in Program.window.SelectedStrokes)
				{
					// The flag is kept on the stroke's OwnerPart, so it applies to the whole part;
					// strokes that share a part set it and recompute its position once each.
					stroke.OwnerPart.moveIn3D = moveIn3DCheckBox.Checked;
					stroke.OwnerPart.CalculatePosition();
				}
				Program.window.angleControlPanel.InvalidateRenderBox();
				Program.window.InvalidateView();
			}
		}

		private void shapeCSGTextBox_TextChanged(object sender, EventArgs e)
		{
			if (Program.window.Refreshing) return;
			// With an empty selection the loop does nothing, but the view is still invalidated.
			if (shapeCSGTextBox.Text == "...") return;
			foreach (Stroke selectedStroke in Program.window.SelectedStrokes)
			{
				selectedStroke.shapeCSG = this.shapeCSGTextBox.Text;
			}
			Program.window.InvalidateView();
		}

		private void nameTextBox_TextChanged(object sender, EventArgs e)
		{
			if (Program.window.Refreshing) return;
			// Renaming needs exactly one selected stroke; the parts list is refreshed so it shows
			// the new name.
			if (Program.window.SelectedStrokes.Count == 1)
			{
				Program.window.SelectedStrokes[0].name = this.nameTextBox.Text;
				Program.window.partsListPanel.RefreshPartsList();
			}
		}

		private void rotateTopAndBottomCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (Program.window.Refreshing) return;
			if (rotateTopAndBottomCheckBox.CheckState == CheckState.Indeterminate) return;
			if (Program.window.SelectedStrokes.Count > 0)
			{
				foreach (Stroke stroke in Program.window.SelectedStrokes)
				{
					stroke.rotateTopAndBottom = rotateTopAndBottomCheckBox.Checked;
					stroke.UpdatePoints();
				}
				Program.window.angleControlPanel.InvalidateRenderBox();
				Program.window.InvalidateView();
			}
		}

		private void sameZOrderTextBox_TextChanged(object sender, EventArgs e)
		{
			if (Program.window.Refreshing) return;
			if (sameZOrderTextBox.Text == "...") return;
			foreach (Stroke selectedStroke in Program.window.SelectedStrokes)
			{
				selectedStroke.sameZOrder = this.sameZOrderTextBox.Text;
			}
			Program.window.InvalidateView();
		}

		private void StrokePanel_Load(object sender, EventArgs e)
		{

		}

		private void mirrorLeftHemisphereCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (Program.window.Refreshing) return;
			if (mirrorLeftHemisphereCheckBox.CheckState == CheckState.Indeterminate) return;
			if (Program.window.SelectedStrokes.Count > 0)
			{
				foreach (Stroke stroke in Program.window.SelectedStrokes)
				{
					stroke.mirrorLeftHempisphere = mirrorLeftHemisphereCheckBox.Checked;
					stroke.UpdatePoints();
				}
				Program.window.angleControlPanel.InvalidateRenderBox();
				Program.window.InvalidateView();
			}
		}
	}
}
