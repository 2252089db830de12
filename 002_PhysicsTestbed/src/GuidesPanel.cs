/*
 * Gives a panel for loading and clearing two guides: an image stored per current angle index, and
 * a Wavefront OBJ mesh held on the main window. Each load button acts as a toggle depending on
 * whether the window already holds that guide, and it rewrites its own caption to match. The
 * visibility checkboxes and the scale and offset text boxes only trigger a redraw here. The
 * angle-change subscription made on Shown keeps the image button's caption in step with the
 * selected angle.
 */
using MelsaTor;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PhysicsTestbed
{
    public class GuidesPanel : BasePanel
    {
        public GuidesPanel()
        {
            InitializeComponent();

            Shown += GuidesPanel_Shown;
        }

        void GuidesPanel_Shown(object sender, EventArgs e)
        {
            Program.window.angleControlPanel.angleControl.AngleChanged += angleControl_AngleChanged;
        }

        void angleControl_AngleChanged()
        {
            // Guide images are keyed by the Point2 part of the current angle index, so switching
            // angle can flip the button between its two captions.
            if (Program.window.guideTextures.ContainsKey(Program.window.angleControlPanel.angleControl.currentIndex.Point2))
                loadGuideImageButton.Text = "Clear guide image";
            else
                loadGuideImageButton.Text = "Load guide image";
        }

        void loadGuideImageButton_Click(object sender, EventArgs e)
        {
            // If an image already exists for this angle, the click clears it; otherwise the user
            // picks a file to load.
            if (Program.window.guideTextures.ContainsKey(Program.window.angleControlPanel.angleControl.currentIndex.Point2))
            {
                Program.window.LoadGuideImage("");
                loadGuideImageButton.Text = "Load guide image";
            }
            else
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Title = "Load guide image";
                ofd.Filter = "Image files|*.jpg;*.png;*.bmp;*.tga;*.gif|All|*.*";
                // RestoreDirectory puts the process working directory back after the dialog
                // closes, so relative paths used elsewhere keep resolving.
                ofd.RestoreDirectory = true;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    Program.window.LoadGuideImage(ofd.FileName);
                    loadGuideImageButton.Text = "Clear guide image";
                    // Loading an image also ticks the guide checkbox, which raises a redraw
                    // through its handler.
                    guideVisible.Checked = true;
                }
            }
        }

        void loadGuide3DModelButton_Click(object sender, EventArgs e)
        {
            if (Program.window.guideMesh == null)
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Title = "Load guide 3D model";
                ofd.Filter = "Wavefront .OBJ files|*.obj";
                ofd.RestoreDirectory = true;

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    Program.window.guide3DModelFilename = ofd.FileName;
                    // The load runs under the rendering mutex with the render box's context made
                    // current, so it does not overlap drawing and it targets that context.
                    Program.window.renderingMutex.WaitOne();
                    Program.window.viewPanel.renderBox.MakeCurrent();
                    Program.window.guideMesh = TriMesh.LoadObj(Program.window.guide3DModelFilename, new Vector3f(100, 100, 100));
                    // When LoadObj returns null the caption is left unchanged, so the next click
                    // tries to load again.
                    if (Program.window.guideMesh != null)
                        loadGuide3DModelButton.Text = "Clear 3D guide model";
                    Program.window.renderingMutex.Release();
                }
            }
            else
            {
                // Clearing drops both the mesh and its recorded file name.
                Program.window.guideMesh = null;
                Program.window.guide3DModelFilename = "";
                loadGuide3DModelButton.Text = "Load 3D guide model";
            }
            // Every path redraws, including a cancelled file dialog.
            Program.window.InvalidateView();
        }

        void swapGuideRenderingButton_Click(object sender, EventArgs e)
        {
            // Flipping both boxes swaps which one is shown only when exactly one is checked; when
            // both are on or both are off, both flip together. Each flip raises CheckedChanged, so
            // the view is invalidated three times.
            guideVisible.Checked = !guideVisible.Checked;
            cartoonVisibleCheckBox.Checked = !cartoonVisibleCheckBox.Checked;

            Program.window.InvalidateView();
        }

        /// <summary>
        /// InitializeComponent also wires this handler to TextChanged on the scale and offset
        /// boxes, so editing those values redraws too.
        /// </summary>
        void guideVisible_CheckedChanged(object sender, EventArgs e)
        {
            Program.window.InvalidateView();
        }

        void cartoonVisibleCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Program.window.InvalidateView();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.CheckBox cartoonVisibleCheckBox;
        public System.Windows.Forms.Button swapGuideRenderingButton;
        public System.Windows.Forms.CheckBox guideVisible;
        public System.Windows.Forms.TextBox guideOffsetZ;
        public System.Windows.Forms.TextBox guideOffsetY;
        /// <summary>
        /// The scale box starts at 1.0 and the offsets at 0; nothing in this class parses them.
        /// </summary>
        public System.Windows.Forms.TextBox guide3DModelZoomTextBox;
        public System.Windows.Forms.TextBox guideOffsetX;
        public System.Windows.Forms.Button loadGuide3DModelButton;
        public System.Windows.Forms.Button loadGuideImageButton;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.Label label2;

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
            this.swapGuideRenderingButton = new System.Windows.Forms.Button();
            this.cartoonVisibleCheckBox = new System.Windows.Forms.CheckBox();
            this.guideVisible = new System.Windows.Forms.CheckBox();
            this.guideOffsetZ = new System.Windows.Forms.TextBox();
            this.guideOffsetY = new System.Windows.Forms.TextBox();
            this.guide3DModelZoomTextBox = new System.Windows.Forms.TextBox();
            this.guideOffsetX = new System.Windows.Forms.TextBox();
            this.loadGuide3DModelButton = new System.Windows.Forms.Button();
            this.loadGuideImageButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // swapGuideRenderingButton
            // 
            this.swapGuideRenderingButton.Location = new System.Drawing.Point(8, 168);
            this.swapGuideRenderingButton.Name = "swapGuideRenderingButton";
            this.swapGuideRenderingButton.Size = new System.Drawing.Size(120, 24);
            this.swapGuideRenderingButton.TabIndex = 129;
            this.swapGuideRenderingButton.Text = "Swap visibilities";
            this.swapGuideRenderingButton.UseVisualStyleBackColor = true;
            this.swapGuideRenderingButton.Click += new System.EventHandler(this.swapGuideRenderingButton_Click);
            // 
            // cartoonVisibleCheckBox
            // 
            this.cartoonVisibleCheckBox.AutoSize = true;
            this.cartoonVisibleCheckBox.Checked = true;
            this.cartoonVisibleCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cartoonVisibleCheckBox.Location = new System.Drawing.Point(16, 144);
            this.cartoonVisibleCheckBox.Name = "cartoonVisibleCheckBox";
            this.cartoonVisibleCheckBox.Size = new System.Drawing.Size(95, 17);
            this.cartoonVisibleCheckBox.TabIndex = 128;
            this.cartoonVisibleCheckBox.Text = "Cartoon visible";
            this.cartoonVisibleCheckBox.UseVisualStyleBackColor = true;
            this.cartoonVisibleCheckBox.CheckedChanged += new System.EventHandler(this.cartoonVisibleCheckBox_CheckedChanged);
            // 
            // guideVisible
            // 
            this.guideVisible.AutoSize = true;
            this.guideVisible.Location = new System.Drawing.Point(16, 128);
            this.guideVisible.Name = "guideVisible";
            this.guideVisible.Size = new System.Drawing.Size(86, 17);
            this.guideVisible.TabIndex = 127;
            this.guideVisible.Text = "Guide visible";
            this.guideVisible.UseVisualStyleBackColor = true;
            this.guideVisible.CheckedChanged += new System.EventHandler(this.guideVisible_CheckedChanged);
            // 
            // guideOffsetZ
            // 
            this.guideOffsetZ.Location = new System.Drawing.Point(96, 104);
            this.guideOffsetZ.Name = "guideOffsetZ";
            this.guideOffsetZ.Size = new System.Drawing.Size(32, 20);
            this.guideOffsetZ.TabIndex = 126;
            this.guideOffsetZ.Text = "0";
            this.guideOffsetZ.TextChanged += new System.EventHandler(this.guideVisible_CheckedChanged);
            // 
            // guideOffsetY
            // 
            this.guideOffsetY.Location = new System.Drawing.Point(56, 104);
            this.guideOffsetY.Name = "guideOffsetY";
            this.guideOffsetY.Size = new System.Drawing.Size(32, 20);
            this.guideOffsetY.TabIndex = 125;
            this.guideOffsetY.Text = "0";
            this.guideOffsetY.TextChanged += new System.EventHandler(this.guideVisible_CheckedChanged);
            // 
            // guide3DModelZoomTextBox
            // 
            this.guide3DModelZoomTextBox.Location = new System.Drawing.Point(96, 64);
            this.guide3DModelZoomTextBox.Name = "guide3DModelZoomTextBox";
            this.guide3DModelZoomTextBox.Size = new System.Drawing.Size(32, 20);
            this.guide3DModelZoomTextBox.TabIndex = 123;
            this.guide3DModelZoomTextBox.Text = "1.0";
            this.guide3DModelZoomTextBox.TextChanged += new System.EventHandler(this.guideVisible_CheckedChanged);
            // 
            // guideOffsetX
            // 
            this.guideOffsetX.Location = new System.Drawing.Point(16, 104);
            this.guideOffsetX.Name = "guideOffsetX";
            this.guideOffsetX.Size = new System.Drawing.Size(32, 20);
            this.guideOffsetX.TabIndex = 124;
            this.guideOffsetX.Text = "0";
            this.guideOffsetX.TextChanged += new System.EventHandler(this.guideVisible_CheckedChanged);
            // 
            // loadGuide3DModelButton
            // 
            this.loadGuide3DModelButton.Location = new System.Drawing.Point(8, 32);
            this.loadGuide3DModelButton.Name = "loadGuide3DModelButton";
            this.loadGuide3DModelButton.Size = new System.Drawing.Size(120, 24);
            this.loadGuide3DModelButton.TabIndex = 122;
            this.loadGuide3DModelButton.Text = "Load guide 3D model";
            this.loadGuide3DModelButton.UseVisualStyleBackColor = true;
            this.loadGuide3DModelButton.Click += new System.EventHandler(this.loadGuide3DModelButton_Click);
            // 
            // loadGuideImageButton
            // 
            this.loadGuideImageButton.Location = new System.Drawing.Point(8, 8);
            this.loadGuideImageButton.Name = "loadGuideImageButton";
            this.loadGuideImageButton.Size = new System.Drawing.Size(120, 24);
            this.loadGuideImageButton.TabIndex = 121;
            this.loadGuideImageButton.Text = "Load guide image";
            this.loadGuideImageButton.UseVisualStyleBackColor = true;
            this.loadGuideImageButton.Click += new System.EventHandler(this.loadGuideImageButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 66);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 13);
            this.label1.TabIndex = 130;
            this.label1.Text = "Scale:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 131;
            this.label2.Text = "Offset:";
            // 
            // GuidesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(775, 477);
            this.CloseButton = false;
            this.CloseButtonVisible = false;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.swapGuideRenderingButton);
            this.Controls.Add(this.cartoonVisibleCheckBox);
            this.Controls.Add(this.guideVisible);
            this.Controls.Add(this.guideOffsetZ);
            this.Controls.Add(this.guideOffsetY);
            this.Controls.Add(this.guide3DModelZoomTextBox);
            this.Controls.Add(this.guideOffsetX);
            this.Controls.Add(this.loadGuide3DModelButton);
            this.Controls.Add(this.loadGuideImageButton);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "GuidesPanel";
            this.Text = "Guides";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
