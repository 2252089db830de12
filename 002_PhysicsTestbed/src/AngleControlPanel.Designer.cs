namespace PhysicsTestbed
{
    partial class AngleControlPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public PhysicsTestbed.AngleControl angleControl;
        MelsaTor.InputHandler angleControlInput = new MelsaTor.InputHandler();

        private System.Windows.Forms.Panel angleControlContainer;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        public System.Windows.Forms.CheckBox addVisibilityPolygonCheckBox;
        public System.Windows.Forms.Panel panel2;
        public System.Windows.Forms.RadioButton defaultVisibleRadioButton;
        public System.Windows.Forms.RadioButton defaultInvisibleRadioButton; 
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.CheckBox removeVisibilityPolygonCheckBox;
        public System.Windows.Forms.CheckBox addOverPolygonCheckBox; 
        public System.Windows.Forms.Label label3;
        public System.Windows.Forms.CheckBox removeOverlapPolygonCheckBox;
        public System.Windows.Forms.CheckBox addUnderPolygonCheckBox;
        public System.Windows.Forms.Panel panel3;
        public System.Windows.Forms.RadioButton overlapDefaultUnderRadioButton;
        public System.Windows.Forms.RadioButton overlapDefault3DRadioButton;
        public System.Windows.Forms.RadioButton overlapDefaultOverRadioButton;
        public System.Windows.Forms.TabControl controlsTabControl;
        public System.Windows.Forms.TabPage orientationTabPage;
        public System.Windows.Forms.TabPage visibilityTabPage;
        public System.Windows.Forms.TabPage overlapTabPage;
        public System.Windows.Forms.CheckBox toggleHysteresisCheckBox;
        public System.Windows.Forms.CheckBox fullGridCheckBox;

        AddOverPolygonTool addOverPolygonTool = new AddOverPolygonTool();
        AddOverPolygonTool addUnderPolygonTool = new AddOverPolygonTool();
        RemoveOverlapPolygonTool removeOverlapPolygonTool = new RemoveOverlapPolygonTool();
        ToggleHysteresisTool toggleHysteresisTool = new ToggleHysteresisTool();
        AddVisibilityPolygonTool addVisibilityPolygonTool = new AddVisibilityPolygonTool();
        RemoveVisibilityPolygonTool removeVisibilityPolygonTool = new RemoveVisibilityPolygonTool();

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.angleControlContainer = new System.Windows.Forms.Panel();
            this.angleControl = new PhysicsTestbed.AngleControl();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.overlapTabPage = new System.Windows.Forms.TabPage();
            this.addOverPolygonCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.removeOverlapPolygonCheckBox = new System.Windows.Forms.CheckBox();
            this.addUnderPolygonCheckBox = new System.Windows.Forms.CheckBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.overlapDefaultUnderRadioButton = new System.Windows.Forms.RadioButton();
            this.overlapDefault3DRadioButton = new System.Windows.Forms.RadioButton();
            this.overlapDefaultOverRadioButton = new System.Windows.Forms.RadioButton();
            this.visibilityTabPage = new System.Windows.Forms.TabPage();
            this.addVisibilityPolygonCheckBox = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.defaultVisibleRadioButton = new System.Windows.Forms.RadioButton();
            this.defaultInvisibleRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.removeVisibilityPolygonCheckBox = new System.Windows.Forms.CheckBox();
            this.orientationTabPage = new System.Windows.Forms.TabPage();
            this.toggleHysteresisCheckBox = new System.Windows.Forms.CheckBox();
            this.fullGridCheckBox = new System.Windows.Forms.CheckBox();
            this.controlsTabControl = new System.Windows.Forms.TabControl();
            this.angleControlContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.overlapTabPage.SuspendLayout();
            this.panel3.SuspendLayout();
            this.visibilityTabPage.SuspendLayout();
            this.panel2.SuspendLayout();
            this.orientationTabPage.SuspendLayout();
            this.controlsTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // angleControlContainer
            // 
            this.angleControlContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.angleControlContainer.Controls.Add(this.angleControl);
            this.angleControlContainer.Location = new System.Drawing.Point(8, 8);
            this.angleControlContainer.Name = "angleControlContainer";
            this.angleControlContainer.Size = new System.Drawing.Size(296, 184);
            this.angleControlContainer.TabIndex = 28;
            // 
            // angleControl
            // 
            this.angleControl.BackColor = System.Drawing.Color.White;
            this.angleControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.angleControl.FullGrid = false;
            this.angleControl.Location = new System.Drawing.Point(0, 0);
            this.angleControl.Name = "angleControl";
            this.angleControl.Size = new System.Drawing.Size(292, 180);
            this.angleControl.TabIndex = 27;
            this.angleControl.Load += new System.EventHandler(this.angleControl_Load);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // overlapTabPage
            // 
            this.overlapTabPage.Controls.Add(this.addOverPolygonCheckBox);
            this.overlapTabPage.Controls.Add(this.label3);
            this.overlapTabPage.Controls.Add(this.removeOverlapPolygonCheckBox);
            this.overlapTabPage.Controls.Add(this.addUnderPolygonCheckBox);
            this.overlapTabPage.Controls.Add(this.panel3);
            this.overlapTabPage.Location = new System.Drawing.Point(4, 25);
            this.overlapTabPage.Name = "overlapTabPage";
            this.overlapTabPage.Size = new System.Drawing.Size(192, 155);
            this.overlapTabPage.TabIndex = 2;
            this.overlapTabPage.Text = "Overlap";
            this.overlapTabPage.UseVisualStyleBackColor = true;
            // 
            // addOverPolygonCheckBox
            // 
            this.addOverPolygonCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.addOverPolygonCheckBox.Location = new System.Drawing.Point(0, 0);
            this.addOverPolygonCheckBox.Name = "addOverPolygonCheckBox";
            this.addOverPolygonCheckBox.Size = new System.Drawing.Size(112, 24);
            this.addOverPolygonCheckBox.TabIndex = 19;
            this.addOverPolygonCheckBox.Text = "Add > polygon";
            this.addOverPolygonCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.addOverPolygonCheckBox.UseVisualStyleBackColor = true;
            this.addOverPolygonCheckBox.CheckedChanged += new System.EventHandler(this.addOverPolygonCheckBox_CheckChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(82, 13);
            this.label3.TabIndex = 20;
            this.label3.Text = "Default overlap:";
            // 
            // removeOverlapPolygonCheckBox
            // 
            this.removeOverlapPolygonCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.removeOverlapPolygonCheckBox.Location = new System.Drawing.Point(0, 48);
            this.removeOverlapPolygonCheckBox.Name = "removeOverlapPolygonCheckBox";
            this.removeOverlapPolygonCheckBox.Size = new System.Drawing.Size(112, 24);
            this.removeOverlapPolygonCheckBox.TabIndex = 23;
            this.removeOverlapPolygonCheckBox.Text = "Remove polygon";
            this.removeOverlapPolygonCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.removeOverlapPolygonCheckBox.UseVisualStyleBackColor = true;
            this.removeOverlapPolygonCheckBox.CheckedChanged += new System.EventHandler(this.removeOverlapPolygonCheckBox_CheckedChanged);
            // 
            // addUnderPolygonCheckBox
            // 
            this.addUnderPolygonCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.addUnderPolygonCheckBox.Location = new System.Drawing.Point(0, 24);
            this.addUnderPolygonCheckBox.Name = "addUnderPolygonCheckBox";
            this.addUnderPolygonCheckBox.Size = new System.Drawing.Size(112, 24);
            this.addUnderPolygonCheckBox.TabIndex = 22;
            this.addUnderPolygonCheckBox.Text = "Add < polygon";
            this.addUnderPolygonCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.addUnderPolygonCheckBox.UseVisualStyleBackColor = true;
            this.addUnderPolygonCheckBox.CheckedChanged += new System.EventHandler(this.addUnderPolygonCheckBox_CheckedChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.overlapDefaultUnderRadioButton);
            this.panel3.Controls.Add(this.overlapDefault3DRadioButton);
            this.panel3.Controls.Add(this.overlapDefaultOverRadioButton);
            this.panel3.Location = new System.Drawing.Point(8, 96);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(72, 56);
            this.panel3.TabIndex = 21;
            // 
            // overlapDefaultUnderRadioButton
            // 
            this.overlapDefaultUnderRadioButton.AutoSize = true;
            this.overlapDefaultUnderRadioButton.Location = new System.Drawing.Point(0, 32);
            this.overlapDefaultUnderRadioButton.Name = "overlapDefaultUnderRadioButton";
            this.overlapDefaultUnderRadioButton.Size = new System.Drawing.Size(54, 17);
            this.overlapDefaultUnderRadioButton.TabIndex = 15;
            this.overlapDefaultUnderRadioButton.TabStop = true;
            this.overlapDefaultUnderRadioButton.Text = "Under";
            this.overlapDefaultUnderRadioButton.UseVisualStyleBackColor = true;
            this.overlapDefaultUnderRadioButton.CheckedChanged += new System.EventHandler(this.overlapDefaultCheckChanged);
            // 
            // overlapDefault3DRadioButton
            // 
            this.overlapDefault3DRadioButton.AutoSize = true;
            this.overlapDefault3DRadioButton.Checked = true;
            this.overlapDefault3DRadioButton.Location = new System.Drawing.Point(0, 0);
            this.overlapDefault3DRadioButton.Name = "overlapDefault3DRadioButton";
            this.overlapDefault3DRadioButton.Size = new System.Drawing.Size(78, 17);
            this.overlapDefault3DRadioButton.TabIndex = 13;
            this.overlapDefault3DRadioButton.TabStop = true;
            this.overlapDefault3DRadioButton.Text = "3D position";
            this.overlapDefault3DRadioButton.UseVisualStyleBackColor = true;
            this.overlapDefault3DRadioButton.CheckedChanged += new System.EventHandler(this.overlapDefaultCheckChanged);
            // 
            // overlapDefaultOverRadioButton
            // 
            this.overlapDefaultOverRadioButton.AutoSize = true;
            this.overlapDefaultOverRadioButton.Location = new System.Drawing.Point(0, 16);
            this.overlapDefaultOverRadioButton.Name = "overlapDefaultOverRadioButton";
            this.overlapDefaultOverRadioButton.Size = new System.Drawing.Size(48, 17);
            this.overlapDefaultOverRadioButton.TabIndex = 14;
            this.overlapDefaultOverRadioButton.TabStop = true;
            this.overlapDefaultOverRadioButton.Text = "Over";
            this.overlapDefaultOverRadioButton.UseVisualStyleBackColor = true;
            this.overlapDefaultOverRadioButton.CheckedChanged += new System.EventHandler(this.overlapDefaultCheckChanged);
            // 
            // visibilityTabPage
            // 
            this.visibilityTabPage.Controls.Add(this.addVisibilityPolygonCheckBox);
            this.visibilityTabPage.Controls.Add(this.panel2);
            this.visibilityTabPage.Controls.Add(this.label1);
            this.visibilityTabPage.Controls.Add(this.removeVisibilityPolygonCheckBox);
            this.visibilityTabPage.Location = new System.Drawing.Point(4, 25);
            this.visibilityTabPage.Name = "visibilityTabPage";
            this.visibilityTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.visibilityTabPage.Size = new System.Drawing.Size(192, 155);
            this.visibilityTabPage.TabIndex = 1;
            this.visibilityTabPage.Text = "Visibility";
            this.visibilityTabPage.UseVisualStyleBackColor = true;
            // 
            // addVisibilityPolygonCheckBox
            // 
            this.addVisibilityPolygonCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.addVisibilityPolygonCheckBox.Location = new System.Drawing.Point(0, 7);
            this.addVisibilityPolygonCheckBox.Name = "addVisibilityPolygonCheckBox";
            this.addVisibilityPolygonCheckBox.Size = new System.Drawing.Size(112, 24);
            this.addVisibilityPolygonCheckBox.TabIndex = 24;
            this.addVisibilityPolygonCheckBox.Text = "Add toggle polygon";
            this.addVisibilityPolygonCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.addVisibilityPolygonCheckBox.UseVisualStyleBackColor = true;
            this.addVisibilityPolygonCheckBox.CheckedChanged += new System.EventHandler(this.addVisibilityPolygonCheckBox_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.defaultVisibleRadioButton);
            this.panel2.Controls.Add(this.defaultInvisibleRadioButton);
            this.panel2.Location = new System.Drawing.Point(8, 79);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(72, 40);
            this.panel2.TabIndex = 18;
            // 
            // defaultVisibleRadioButton
            // 
            this.defaultVisibleRadioButton.AutoSize = true;
            this.defaultVisibleRadioButton.Checked = true;
            this.defaultVisibleRadioButton.Location = new System.Drawing.Point(0, 0);
            this.defaultVisibleRadioButton.Name = "defaultVisibleRadioButton";
            this.defaultVisibleRadioButton.Size = new System.Drawing.Size(55, 17);
            this.defaultVisibleRadioButton.TabIndex = 13;
            this.defaultVisibleRadioButton.TabStop = true;
            this.defaultVisibleRadioButton.Text = "Visible";
            this.defaultVisibleRadioButton.UseVisualStyleBackColor = true;
            this.defaultVisibleRadioButton.CheckedChanged += new System.EventHandler(this.DefaultVisibility_CheckedChanged);
            // 
            // defaultInvisibleRadioButton
            // 
            this.defaultInvisibleRadioButton.AutoSize = true;
            this.defaultInvisibleRadioButton.Location = new System.Drawing.Point(0, 16);
            this.defaultInvisibleRadioButton.Name = "defaultInvisibleRadioButton";
            this.defaultInvisibleRadioButton.Size = new System.Drawing.Size(63, 17);
            this.defaultInvisibleRadioButton.TabIndex = 14;
            this.defaultInvisibleRadioButton.TabStop = true;
            this.defaultInvisibleRadioButton.Text = "Invisible";
            this.defaultInvisibleRadioButton.UseVisualStyleBackColor = true;
            this.defaultInvisibleRadioButton.CheckedChanged += new System.EventHandler(this.DefaultVisibility_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 63);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Default visibility:";
            // 
            // removeVisibilityPolygonCheckBox
            // 
            this.removeVisibilityPolygonCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.removeVisibilityPolygonCheckBox.Location = new System.Drawing.Point(0, 31);
            this.removeVisibilityPolygonCheckBox.Name = "removeVisibilityPolygonCheckBox";
            this.removeVisibilityPolygonCheckBox.Size = new System.Drawing.Size(112, 24);
            this.removeVisibilityPolygonCheckBox.TabIndex = 26;
            this.removeVisibilityPolygonCheckBox.Text = "Remove polygon";
            this.removeVisibilityPolygonCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.removeVisibilityPolygonCheckBox.UseVisualStyleBackColor = true;
            this.removeVisibilityPolygonCheckBox.CheckedChanged += new System.EventHandler(this.removeVisibilityPolygonCheckBox_CheckedChanged);
            // 
            // orientationTabPage
            // 
            this.orientationTabPage.Controls.Add(this.toggleHysteresisCheckBox);
            this.orientationTabPage.Controls.Add(this.fullGridCheckBox);
            this.orientationTabPage.Location = new System.Drawing.Point(4, 25);
            this.orientationTabPage.Name = "orientationTabPage";
            this.orientationTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.orientationTabPage.Size = new System.Drawing.Size(192, 155);
            this.orientationTabPage.TabIndex = 0;
            this.orientationTabPage.Text = "Orientation";
            this.orientationTabPage.UseVisualStyleBackColor = true;
            // 
            // toggleHysteresisCheckBox
            // 
            this.toggleHysteresisCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.toggleHysteresisCheckBox.Location = new System.Drawing.Point(0, 32);
            this.toggleHysteresisCheckBox.Name = "toggleHysteresisCheckBox";
            this.toggleHysteresisCheckBox.Size = new System.Drawing.Size(112, 24);
            this.toggleHysteresisCheckBox.TabIndex = 27;
            this.toggleHysteresisCheckBox.Text = "Toggle hysteresis";
            this.toggleHysteresisCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toggleHysteresisCheckBox.UseVisualStyleBackColor = true;
            this.toggleHysteresisCheckBox.CheckedChanged += new System.EventHandler(this.toggleHysteresisCheckBox_CheckedChanged);
            // 
            // fullGridCheckBox
            // 
            this.fullGridCheckBox.Location = new System.Drawing.Point(0, 8);
            this.fullGridCheckBox.Name = "fullGridCheckBox";
            this.fullGridCheckBox.Size = new System.Drawing.Size(96, 24);
            this.fullGridCheckBox.TabIndex = 14;
            this.fullGridCheckBox.Text = "Full 360°";
            this.fullGridCheckBox.UseVisualStyleBackColor = true;
            this.fullGridCheckBox.CheckedChanged += new System.EventHandler(this.fullGridCheckBox_CheckedChanged_1);
            // 
            // controlsTabControl
            // 
            this.controlsTabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.controlsTabControl.Controls.Add(this.orientationTabPage);
            this.controlsTabControl.Controls.Add(this.visibilityTabPage);
            this.controlsTabControl.Controls.Add(this.overlapTabPage);
            this.controlsTabControl.Location = new System.Drawing.Point(312, 8);
            this.controlsTabControl.Name = "controlsTabControl";
            this.controlsTabControl.SelectedIndex = 0;
            this.controlsTabControl.Size = new System.Drawing.Size(200, 184);
            this.controlsTabControl.TabIndex = 30;
            this.controlsTabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // AngleControlPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1078, 409);
            this.CloseButton = false;
            this.CloseButtonVisible = false;
            this.Controls.Add(this.controlsTabControl);
            this.Controls.Add(this.angleControlContainer);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AngleControlPanel";
            this.Text = "Orientation";
            this.Load += new System.EventHandler(this.AngleControlPanel_Load);
            this.angleControlContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.overlapTabPage.ResumeLayout(false);
            this.overlapTabPage.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.visibilityTabPage.ResumeLayout(false);
            this.visibilityTabPage.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.orientationTabPage.ResumeLayout(false);
            this.controlsTabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        

        #endregion
        
    }
}
