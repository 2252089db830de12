namespace PhysicsTestbed
{
	partial class ToolsPanel
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.drawToolRadioButton = new System.Windows.Forms.RadioButton();
			this.pointerToolRadioButton = new System.Windows.Forms.RadioButton();
			this.panToolRadioButton = new System.Windows.Forms.RadioButton();
			this.zoomToolRadioButton = new System.Windows.Forms.RadioButton();
			this.handlePointerRadioButton = new System.Windows.Forms.RadioButton();
			this.changeHandleTypeToolRadioButton = new System.Windows.Forms.RadioButton();
			this.hintsRadioButton = new System.Windows.Forms.RadioButton();
			this.hintColorComboBox = new System.Windows.Forms.ComboBox();
			this.deleteHintButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// drawToolRadioButton
			// 
			this.drawToolRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.drawToolRadioButton.Location = new System.Drawing.Point(8, 56);
			this.drawToolRadioButton.Name = "drawToolRadioButton";
			this.drawToolRadioButton.Size = new System.Drawing.Size(120, 24);
			this.drawToolRadioButton.TabIndex = 114;
			this.drawToolRadioButton.Text = "Pen";
			this.drawToolRadioButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.drawToolRadioButton.UseVisualStyleBackColor = true;
			this.drawToolRadioButton.CheckedChanged += new System.EventHandler(this.toolCheckChanged);
			// 
			// pointerToolRadioButton
			// 
			this.pointerToolRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.pointerToolRadioButton.Checked = true;
			this.pointerToolRadioButton.Location = new System.Drawing.Point(8, 8);
			this.pointerToolRadioButton.Name = "pointerToolRadioButton";
			this.pointerToolRadioButton.Size = new System.Drawing.Size(120, 24);
			this.pointerToolRadioButton.TabIndex = 118;
			this.pointerToolRadioButton.TabStop = true;
			this.pointerToolRadioButton.Text = "Pointer";
			this.pointerToolRadioButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.pointerToolRadioButton.UseVisualStyleBackColor = true;
			this.pointerToolRadioButton.CheckedChanged += new System.EventHandler(this.toolCheckChanged);
			// 
			// panToolRadioButton
			// 
			this.panToolRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.panToolRadioButton.Location = new System.Drawing.Point(8, 104);
			this.panToolRadioButton.Name = "panToolRadioButton";
			this.panToolRadioButton.Size = new System.Drawing.Size(120, 24);
			this.panToolRadioButton.TabIndex = 119;
			this.panToolRadioButton.Text = "Pan view";
			this.panToolRadioButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.panToolRadioButton.UseVisualStyleBackColor = true;
			this.panToolRadioButton.CheckedChanged += new System.EventHandler(this.toolCheckChanged);
			// 
			// zoomToolRadioButton
			// 
			this.zoomToolRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.zoomToolRadioButton.Location = new System.Drawing.Point(8, 128);
			this.zoomToolRadioButton.Name = "zoomToolRadioButton";
			this.zoomToolRadioButton.Size = new System.Drawing.Size(120, 24);
			this.zoomToolRadioButton.TabIndex = 120;
			this.zoomToolRadioButton.Text = "Zoom";
			this.zoomToolRadioButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.zoomToolRadioButton.UseVisualStyleBackColor = true;
			this.zoomToolRadioButton.CheckedChanged += new System.EventHandler(this.toolCheckChanged);
			// 
			// handlePointerRadioButton
			// 
			this.handlePointerRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.handlePointerRadioButton.Location = new System.Drawing.Point(8, 32);
			this.handlePointerRadioButton.Name = "handlePointerRadioButton";
			this.handlePointerRadioButton.Size = new System.Drawing.Size(120, 24);
			this.handlePointerRadioButton.TabIndex = 121;
			this.handlePointerRadioButton.Text = "Handle pointer";
			this.handlePointerRadioButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.handlePointerRadioButton.UseVisualStyleBackColor = true;
			this.handlePointerRadioButton.CheckedChanged += new System.EventHandler(this.toolCheckChanged);
			// 
			// changeHandleTypeToolRadioButton
			// 
			this.changeHandleTypeToolRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.changeHandleTypeToolRadioButton.Location = new System.Drawing.Point(8, 80);
			this.changeHandleTypeToolRadioButton.Name = "changeHandleTypeToolRadioButton";
			this.changeHandleTypeToolRadioButton.Size = new System.Drawing.Size(120, 24);
			this.changeHandleTypeToolRadioButton.TabIndex = 122;
			this.changeHandleTypeToolRadioButton.Text = "Change handle type";
			this.changeHandleTypeToolRadioButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.changeHandleTypeToolRadioButton.UseVisualStyleBackColor = true;
			this.changeHandleTypeToolRadioButton.CheckedChanged += new System.EventHandler(this.toolCheckChanged);
			// 
			// hintsRadioButton
			// 
			this.hintsRadioButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.hintsRadioButton.Location = new System.Drawing.Point(8, 152);
			this.hintsRadioButton.Name = "hintsRadioButton";
			this.hintsRadioButton.Size = new System.Drawing.Size(96, 24);
			this.hintsRadioButton.TabIndex = 123;
			this.hintsRadioButton.Text = "Hints";
			this.hintsRadioButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.hintsRadioButton.UseVisualStyleBackColor = true;
			this.hintsRadioButton.CheckedChanged += new System.EventHandler(this.toolCheckChanged);
			// 
			// hintColorComboBox
			// 
			this.hintColorComboBox.FormattingEnabled = true;
			this.hintColorComboBox.Items.AddRange(new object[] {
			"Green",
			"Red",
			"Blue",
			"White",
			"Black"});
			this.hintColorComboBox.Location = new System.Drawing.Point(8, 176);
			this.hintColorComboBox.Name = "hintColorComboBox";
			this.hintColorComboBox.Size = new System.Drawing.Size(120, 21);
			this.hintColorComboBox.TabIndex = 124;
			// 
			// deleteHintButton
			// 
			this.deleteHintButton.Location = new System.Drawing.Point(104, 152);
			this.deleteHintButton.Name = "deleteHintButton";
			this.deleteHintButton.Size = new System.Drawing.Size(24, 24);
			this.deleteHintButton.TabIndex = 125;
			this.deleteHintButton.Text = "X";
			this.deleteHintButton.UseVisualStyleBackColor = true;
			this.deleteHintButton.Click += new System.EventHandler(this.deleteHintButton_Click);
			// 
			// ToolsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(135, 216);
			this.CloseButton = false;
			this.CloseButtonVisible = false;
			this.Controls.Add(this.deleteHintButton);
			this.Controls.Add(this.hintColorComboBox);
			this.Controls.Add(this.hintsRadioButton);
			this.Controls.Add(this.changeHandleTypeToolRadioButton);
			this.Controls.Add(this.handlePointerRadioButton);
			this.Controls.Add(this.zoomToolRadioButton);
			this.Controls.Add(this.panToolRadioButton);
			this.Controls.Add(this.pointerToolRadioButton);
			this.Controls.Add(this.drawToolRadioButton);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ToolsPanel";
			this.Text = "Tools";
			this.Load += new System.EventHandler(this.ToolsPanel_Load);
			this.ResumeLayout(false);
		}

		public System.Windows.Forms.RadioButton drawToolRadioButton;
		public System.Windows.Forms.RadioButton pointerToolRadioButton;
		public System.Windows.Forms.RadioButton panToolRadioButton;
		public System.Windows.Forms.RadioButton zoomToolRadioButton;
		public System.Windows.Forms.RadioButton handlePointerRadioButton;
		public System.Windows.Forms.RadioButton changeHandleTypeToolRadioButton;
		public System.Windows.Forms.RadioButton hintsRadioButton;
		private System.Windows.Forms.Button deleteHintButton;
		public System.Windows.Forms.ComboBox hintColorComboBox;
	}
}
