namespace PhysicsTestbed
{
	partial class OutputPanel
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
			this.statusBox = new MelsaTor.MessageTextBox();
			this.SuspendLayout();
			// 
			// statusBox
			// 
			this.statusBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statusBox.Location = new System.Drawing.Point(0, 0);
			this.statusBox.Name = "statusBox";
			this.statusBox.ReadOnly = true;
			this.statusBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.statusBox.Size = new System.Drawing.Size(281, 265);
			this.statusBox.TabIndex = 37;
			this.statusBox.Text = "";
			// 
			// OutputPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(281, 265);
			this.CloseButton = false;
			this.CloseButtonVisible = false;
			this.Controls.Add(this.statusBox);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "OutputPanel";
			this.Text = "Output";
			this.ResumeLayout(false);
		}

		public MelsaTor.MessageTextBox statusBox;
	}
}
