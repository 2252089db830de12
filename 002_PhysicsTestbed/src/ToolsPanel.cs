/*
 * Switches the window's current tool to match whichever radio button is checked, and drives the
 * hint tool's delete from a button.
 */
using System;
using System.Windows.Forms;

namespace PhysicsTestbed
{
	public partial class ToolsPanel : BasePanel
	{
		public ToolsPanel()
		{
			InitializeComponent();
		}

		private void toolCheckChanged(object sender, EventArgs e)
		{
			// Every button's CheckedChanged calls this, including the one being unchecked. The
			// chain picks the checked button, and if none is checked the tool stays as it was.
			if (drawToolRadioButton.Checked)
				Program.window.CurrentTool = Program.window.drawTool;
			else if (panToolRadioButton.Checked)
				Program.window.CurrentTool = Program.window.panTool;
			else if (zoomToolRadioButton.Checked)
				Program.window.CurrentTool = Program.window.zoomTool;
			else if (pointerToolRadioButton.Checked)
				Program.window.CurrentTool = Program.window.pointerTool;
			else if (handlePointerRadioButton.Checked)
				Program.window.CurrentTool = Program.window.handlePointerTool;
			else if (changeHandleTypeToolRadioButton.Checked)
				Program.window.CurrentTool = Program.window.changeHandleTypeTool;
			else if (hintsRadioButton.Checked)
				Program.window.CurrentTool = Program.window.hintsTool;
		}

		private void deleteHintButton_Click(object sender, EventArgs e)
		{
			// Deletion reuses the hint tool's right-click handler with the view panel's input.
			if (!hintsRadioButton.Checked)
				MessageBox.Show("This button deletes the selected color hint for the selected stroke. You must select the hint tool before you can click it.");
			else
				Program.window.hintsTool.RmbDown(Program.window.viewPanel.input);
		}

		private void ToolsPanel_Load(object sender, EventArgs e)
		{
			hintColorComboBox.SelectedIndex = 0;
		}
	}
}
