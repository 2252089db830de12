namespace PhysicsTestbed
{
	partial class PartsListPanel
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
			this.strokesList = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// strokesList
			// 
			this.strokesList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.strokesList.FormattingEnabled = true;
			this.strokesList.IntegralHeight = false;
			this.strokesList.Location = new System.Drawing.Point(0, 0);
			this.strokesList.Name = "strokesList";
			this.strokesList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.strokesList.Size = new System.Drawing.Size(218, 271);
			this.strokesList.TabIndex = 0;
			// 
			// PartsListPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(218, 271);
			this.CloseButton = false;
			this.CloseButtonVisible = false;
			this.Controls.Add(this.strokesList);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "PartsListPanel";
			this.Text = "Strokes";
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.ListBox strokesList;
	}
}
