namespace PhysicsTestbed
{
    partial class StrokePanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.fillColorBox = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.strokeColorBox = new System.Windows.Forms.PictureBox();
            this.shapeCSGTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.deleteStrokeButton = new System.Windows.Forms.Button();
            this.mirrorBottomToTopCheckBox = new System.Windows.Forms.CheckBox();
            this.deleteKeyViewButton = new System.Windows.Forms.Button();
            this.mirrorFrontToBackCheckBox = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lineThicknessComboBox = new System.Windows.Forms.ComboBox();
            this.moveIn3DCheckBox = new System.Windows.Forms.CheckBox();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.borderCSGTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.rotateTopAndBottomCheckBox = new System.Windows.Forms.CheckBox();
            this.sameZOrderTextBox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.mirrorLeftHemisphereCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.fillColorBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.strokeColorBox)).BeginInit();
            this.SuspendLayout();
            // 
            // fillColorBox
            // 
            this.fillColorBox.BackColor = System.Drawing.Color.Transparent;
            this.fillColorBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.fillColorBox.Location = new System.Drawing.Point(96, 64);
            this.fillColorBox.Name = "fillColorBox";
            this.fillColorBox.Size = new System.Drawing.Size(24, 24);
            this.fillColorBox.TabIndex = 127;
            this.fillColorBox.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 13);
            this.label2.TabIndex = 126;
            this.label2.Text = "Fill color:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 124;
            this.label1.Text = "Line color:";
            // 
            // strokeColorBox
            // 
            this.strokeColorBox.BackColor = System.Drawing.Color.Transparent;
            this.strokeColorBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.strokeColorBox.Location = new System.Drawing.Point(96, 32);
            this.strokeColorBox.Name = "strokeColorBox";
            this.strokeColorBox.Size = new System.Drawing.Size(24, 24);
            this.strokeColorBox.TabIndex = 125;
            this.strokeColorBox.TabStop = false;
            // 
            // shapeCSGTextBox
            // 
            this.shapeCSGTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.shapeCSGTextBox.Location = new System.Drawing.Point(8, 280);
            this.shapeCSGTextBox.Name = "shapeCSGTextBox";
            this.shapeCSGTextBox.Size = new System.Drawing.Size(162, 20);
            this.shapeCSGTextBox.TabIndex = 145;
            this.shapeCSGTextBox.TextChanged += new System.EventHandler(this.shapeCSGTextBox_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 264);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(136, 13);
            this.label3.TabIndex = 135;
            this.label3.Text = "Shape Boolean expression:";
            // 
            // deleteStrokeButton
            // 
            this.deleteStrokeButton.Location = new System.Drawing.Point(8, 96);
            this.deleteStrokeButton.Name = "deleteStrokeButton";
            this.deleteStrokeButton.Size = new System.Drawing.Size(120, 24);
            this.deleteStrokeButton.TabIndex = 134;
            this.deleteStrokeButton.Text = "Delete stroke(s)";
            this.deleteStrokeButton.UseVisualStyleBackColor = true;
            this.deleteStrokeButton.Click += new System.EventHandler(this.deleteStrokeButton_Click);
            // 
            // mirrorBottomToTopCheckBox
            // 
            this.mirrorBottomToTopCheckBox.Enabled = false;
            this.mirrorBottomToTopCheckBox.Location = new System.Drawing.Point(8, 184);
            this.mirrorBottomToTopCheckBox.Name = "mirrorBottomToTopCheckBox";
            this.mirrorBottomToTopCheckBox.Size = new System.Drawing.Size(144, 16);
            this.mirrorBottomToTopCheckBox.TabIndex = 131;
            this.mirrorBottomToTopCheckBox.Text = "Mirror bottom to top";
            this.mirrorBottomToTopCheckBox.UseVisualStyleBackColor = true;
            this.mirrorBottomToTopCheckBox.CheckedChanged += new System.EventHandler(this.mirrorBottomToTopCheckBox_CheckedChanged);
            // 
            // deleteKeyViewButton
            // 
            this.deleteKeyViewButton.Location = new System.Drawing.Point(8, 120);
            this.deleteKeyViewButton.Name = "deleteKeyViewButton";
            this.deleteKeyViewButton.Size = new System.Drawing.Size(120, 24);
            this.deleteKeyViewButton.TabIndex = 128;
            this.deleteKeyViewButton.Text = "Delete key view";
            this.deleteKeyViewButton.UseVisualStyleBackColor = true;
            this.deleteKeyViewButton.Click += new System.EventHandler(this.deleteKeyViewButton_Click);
            // 
            // mirrorFrontToBackCheckBox
            // 
            this.mirrorFrontToBackCheckBox.Enabled = false;
            this.mirrorFrontToBackCheckBox.Location = new System.Drawing.Point(8, 200);
            this.mirrorFrontToBackCheckBox.Name = "mirrorFrontToBackCheckBox";
            this.mirrorFrontToBackCheckBox.Size = new System.Drawing.Size(120, 16);
            this.mirrorFrontToBackCheckBox.TabIndex = 130;
            this.mirrorFrontToBackCheckBox.Text = "Mirror front to back";
            this.mirrorFrontToBackCheckBox.UseVisualStyleBackColor = true;
            this.mirrorFrontToBackCheckBox.CheckedChanged += new System.EventHandler(this.mirrorFrontToBackCheckBox_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 8);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(78, 13);
            this.label4.TabIndex = 140;
            this.label4.Text = "Line thickness:";
            // 
            // lineThicknessComboBox
            // 
            this.lineThicknessComboBox.FormattingEnabled = true;
            this.lineThicknessComboBox.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10"});
            this.lineThicknessComboBox.Location = new System.Drawing.Point(96, 4);
            this.lineThicknessComboBox.Name = "lineThicknessComboBox";
            this.lineThicknessComboBox.Size = new System.Drawing.Size(48, 21);
            this.lineThicknessComboBox.TabIndex = 141;
            // 
            // moveIn3DCheckBox
            // 
            this.moveIn3DCheckBox.Enabled = false;
            this.moveIn3DCheckBox.Location = new System.Drawing.Point(8, 152);
            this.moveIn3DCheckBox.Name = "moveIn3DCheckBox";
            this.moveIn3DCheckBox.Size = new System.Drawing.Size(119, 16);
            this.moveIn3DCheckBox.TabIndex = 142;
            this.moveIn3DCheckBox.Text = "Move in 3D";
            this.moveIn3DCheckBox.UseVisualStyleBackColor = true;
            this.moveIn3DCheckBox.CheckedChanged += new System.EventHandler(this.moveIn3DCheckBox_CheckedChanged);
            // 
            // nameTextBox
            // 
            this.nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nameTextBox.Location = new System.Drawing.Point(56, 238);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(114, 20);
            this.nameTextBox.TabIndex = 144;
            this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 240);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(38, 13);
            this.label5.TabIndex = 143;
            this.label5.Text = "Name:";
            // 
            // borderCSGTextBox
            // 
            this.borderCSGTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.borderCSGTextBox.Location = new System.Drawing.Point(8, 360);
            this.borderCSGTextBox.Name = "borderCSGTextBox";
            this.borderCSGTextBox.Size = new System.Drawing.Size(162, 20);
            this.borderCSGTextBox.TabIndex = 146;
            this.borderCSGTextBox.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 344);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(136, 13);
            this.label6.TabIndex = 145;
            this.label6.Text = "Border Boolean expression:";
            this.label6.Visible = false;
            // 
            // rotateTopAndBottomCheckBox
            // 
            this.rotateTopAndBottomCheckBox.Enabled = false;
            this.rotateTopAndBottomCheckBox.Location = new System.Drawing.Point(8, 168);
            this.rotateTopAndBottomCheckBox.Name = "rotateTopAndBottomCheckBox";
            this.rotateTopAndBottomCheckBox.Size = new System.Drawing.Size(136, 16);
            this.rotateTopAndBottomCheckBox.TabIndex = 147;
            this.rotateTopAndBottomCheckBox.Text = "Rotate top and bottom";
            this.rotateTopAndBottomCheckBox.UseVisualStyleBackColor = true;
            this.rotateTopAndBottomCheckBox.CheckedChanged += new System.EventHandler(this.rotateTopAndBottomCheckBox_CheckedChanged);
            // 
            // sameZOrderTextBox
            // 
            this.sameZOrderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sameZOrderTextBox.Location = new System.Drawing.Point(8, 320);
            this.sameZOrderTextBox.Name = "sameZOrderTextBox";
            this.sameZOrderTextBox.Size = new System.Drawing.Size(162, 20);
            this.sameZOrderTextBox.TabIndex = 149;
            this.sameZOrderTextBox.TextChanged += new System.EventHandler(this.sameZOrderTextBox_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 304);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(102, 13);
            this.label7.TabIndex = 148;
            this.label7.Text = "Same Z-ordering as:";
            // 
            // mirrorLeftHemisphereCheckBox
            // 
            this.mirrorLeftHemisphereCheckBox.Enabled = false;
            this.mirrorLeftHemisphereCheckBox.Location = new System.Drawing.Point(8, 216);
            this.mirrorLeftHemisphereCheckBox.Name = "mirrorLeftHemisphereCheckBox";
            this.mirrorLeftHemisphereCheckBox.Size = new System.Drawing.Size(120, 16);
            this.mirrorLeftHemisphereCheckBox.TabIndex = 150;
            this.mirrorLeftHemisphereCheckBox.Text = "Mirror left 180°";
            this.mirrorLeftHemisphereCheckBox.UseVisualStyleBackColor = true;
            this.mirrorLeftHemisphereCheckBox.CheckedChanged += new System.EventHandler(this.mirrorLeftHemisphereCheckBox_CheckedChanged);
            // 
            // StrokePanel
            // 
            this.AutoScroll = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CloseButton = false;
            this.CloseButtonVisible = false;
            this.ClientSize = new System.Drawing.Size(177, 401);
            this.Controls.Add(this.mirrorLeftHemisphereCheckBox);
            this.Controls.Add(this.sameZOrderTextBox);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.rotateTopAndBottomCheckBox);
            this.Controls.Add(this.borderCSGTextBox);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.moveIn3DCheckBox);
            this.Controls.Add(this.lineThicknessComboBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.shapeCSGTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.deleteStrokeButton);
            this.Controls.Add(this.mirrorBottomToTopCheckBox);
            this.Controls.Add(this.deleteKeyViewButton);
            this.Controls.Add(this.mirrorFrontToBackCheckBox);
            this.Controls.Add(this.fillColorBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.strokeColorBox);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "StrokePanel";
            this.Text = "Stroke properties";
            this.Load += new System.EventHandler(this.StrokePanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.fillColorBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.strokeColorBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.PictureBox fillColorBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.PictureBox strokeColorBox;
        public System.Windows.Forms.TextBox shapeCSGTextBox;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.Button deleteStrokeButton;
        public System.Windows.Forms.CheckBox mirrorBottomToTopCheckBox;
        public System.Windows.Forms.Button deleteKeyViewButton;
        public System.Windows.Forms.CheckBox mirrorFrontToBackCheckBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox lineThicknessComboBox;
        public System.Windows.Forms.CheckBox moveIn3DCheckBox;
        public System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.TextBox borderCSGTextBox;
        public System.Windows.Forms.CheckBox rotateTopAndBottomCheckBox;
        public System.Windows.Forms.TextBox sameZOrderTextBox;
        private System.Windows.Forms.Label label7;
        public System.Windows.Forms.CheckBox mirrorLeftHemisphereCheckBox;
    }
}
