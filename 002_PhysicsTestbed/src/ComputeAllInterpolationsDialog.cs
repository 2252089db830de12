/*
 * Shows a small fixed dialog that starts a background thread once the dialog is shown. The thread
 * walks every part, stroke and frame, and for each three-vertex contour with no cached data it
 * calls the triangle-correspondence generator. While it runs, the static computingInterpolations
 * flag is set. After each triangle it posts progress to the bar and label through Invoke, and at
 * the end it closes the dialog on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PhysicsTestbed
{
    public class ComputeAllInterpolationsDialog : Form
    {
        public static bool computingInterpolations = false;

        public ComputeAllInterpolationsDialog()
        {
            InitializeComponent();

            // Starting the work from Shown instead of the constructor means the window handle
            // exists before the worker first calls Invoke.
            this.Shown += new EventHandler(ComputeAllInterpolationsDialog_Shown);
        }

        void ComputeAllInterpolationsDialog_Shown(object sender, EventArgs ea)
        {
            this.ComputeAllInterpolations();
        }

        // The actual work
        public void WorkerThread()
        {
            computingInterpolations = true;

            // Calculate how many computations there'll be
            int trisProcessed = 0;
            // The total counts every contour, including those the loop later skips for not having
            // three vertices. When the total is zero the loop body never runs, so the ratio below
            // is never computed.
            int totalTris = Program.window.parts.Sum(p => p.strokes.Sum(s => s.frames.Sum(f => f.pointGroup.triangulation.contours.Count)));

            foreach (Billboard part in Program.window.parts)
                foreach (Stroke stroke in part.strokes)
                    foreach (StrokeFrame frame in stroke.frames)
                        for (int i = 0; i < frame.pointGroup.triangulation.contours.Count; i++)
                        {
                            if (frame.pointGroup.triangulation.contours[i].vertices.Count != 3)
                                continue;
                            
                            // Contours that already hold cachedData are still counted as
                            // processed, so a rerun only generates what is missing.
                            if (frame.pointGroup.triangulation.contours[i].cachedData == null)
                                EnergyMinimizingInterpolator.FindOrGenerateTriangleCorrespondence(frame.pointGroup, frame.pointGroup.triangulation.contours[i], part);

                            trisProcessed++;
                            // Invoke blocks until the UI thread has run the delegate, so the
                            // captured trisProcessed is read before the worker changes it again.
                            // With the default Maximum of 100, 3 of 12 gives 100 * 0.25 = 25.
                            Invoke(new MethodInvoker(delegate()
                            {
                                computingInterpolationsProgressBar.Value = (int)(computingInterpolationsProgressBar.Maximum * ((double)trisProcessed / totalTris));
                                computingInterpolationsLabel.Text = "Computing interpolations (" + trisProcessed + " / " + totalTris + ")...";
                            }));
                        }
            // The flag is cleared before the dialog is asked to close.
            computingInterpolations = false;

            Invoke(new MethodInvoker(delegate()
            {
                Close();
            }));
        }

        // The main wrapper that spawns the worker thread
        public void ComputeAllInterpolations()
        {
            // Spawn a worker thread
            Thread workerThread = new Thread(new ThreadStart(this.WorkerThread));
            workerThread.Name = "Computing interpolations thread";

            // Start returns at once; with ControlBox off, the dialog stays up until the worker's
            // final Invoke closes it.
            workerThread.Start();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ProgressBar computingInterpolationsProgressBar;
        private System.Windows.Forms.Label computingInterpolationsLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.computingInterpolationsProgressBar = new System.Windows.Forms.ProgressBar();
            this.computingInterpolationsLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // computingInterpolationsProgressBar
            // 
            this.computingInterpolationsProgressBar.Location = new System.Drawing.Point(8, 32);
            this.computingInterpolationsProgressBar.Name = "computingInterpolationsProgressBar";
            this.computingInterpolationsProgressBar.Size = new System.Drawing.Size(280, 23);
            this.computingInterpolationsProgressBar.TabIndex = 0;
            // 
            // computingInterpolationsLabel
            // 
            this.computingInterpolationsLabel.AutoSize = true;
            this.computingInterpolationsLabel.Location = new System.Drawing.Point(8, 8);
            this.computingInterpolationsLabel.Name = "computingInterpolationsLabel";
            this.computingInterpolationsLabel.Size = new System.Drawing.Size(131, 13);
            this.computingInterpolationsLabel.TabIndex = 1;
            this.computingInterpolationsLabel.Text = "Computing interpolations...";
            // 
            // ComputeAllInterpolationsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(297, 62);
            this.ControlBox = false;
            this.Controls.Add(this.computingInterpolationsLabel);
            this.Controls.Add(this.computingInterpolationsProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ComputeAllInterpolationsDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "CompteAllInterpolationsDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
