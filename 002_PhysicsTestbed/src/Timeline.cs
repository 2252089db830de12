/*
 * Keeps a current frame for a row of NumFrames equal cells. It repaints and raises
 * CurrentFrameChanged only when the frame really changes. A press or a left-button drag maps the
 * mouse x to a cell through FrameAt. Each paint marks with a red dot every frame at which any
 * stroke selected in Program.window has a key.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PhysicsTestbed
{
    /// <summary>
    /// A row of NumFrames cells: a click makes a frame current. Frames where a selected stroke has
    /// a key are marked.
    /// </summary>
    public class Timeline : Control
    {
        public int NumFrames = 30;
        int currentFrame;

        public event CurrentFrameChangedDelegate CurrentFrameChanged;

        public Timeline()
        {
            DoubleBuffered = true;
            MouseDown += (s, e) => CurrentFrame = FrameAt(e.X);
            MouseMove += (s, e) => { if (e.Button == MouseButtons.Left) CurrentFrame = FrameAt(e.X); };
        }

        public int CurrentFrame
        {
            get { return currentFrame; }
            set
            {
                // Setting the same frame again does nothing, so a drag within one cell raises no
                // repeated events.
                if (currentFrame == value)
                    return;
                currentFrame = value;
                Invalidate();
                if (CurrentFrameChanged != null)
                    CurrentFrameChanged();
            }
        }

        float CellWidth { get { return (float)Width / NumFrames; } }

        public int FrameAt(int x)
        {
            // Divides x by the cell width and clamps the result to 0..NumFrames-1. With Width 300
            // and 30 frames, x = 105 gives 10.5, truncated to 10. A drag past either edge sticks
            // to the end cell.
            return Math.Max(0, Math.Min(NumFrames - 1, (int)(x / CellWidth)));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // With no main window yet, no frame is marked.
            var keys = Program.window == null ? new int[0] : Program.window.SelectedStrokes.SelectMany(s => s.frames.Select(f => f.frameNo)).ToArray();
            for (int i = 0; i < NumFrames; i++)
            {
                RectangleF cell = new RectangleF(i * CellWidth, 0, CellWidth, Height - 1);
                if (i == currentFrame)
                    e.Graphics.FillRectangle(Brushes.LightSkyBlue, cell);
                if (keys.Contains(i))
                    e.Graphics.FillEllipse(Brushes.Red, cell.X + cell.Width / 2 - 4, Height / 2 - 4, 8, 8);
                e.Graphics.DrawRectangle(Pens.Gray, cell.X, cell.Y, cell.Width, cell.Height);
                e.Graphics.DrawString(i.ToString(), Font, Brushes.Black, cell.X + 1, 1);
            }
        }
    }
}
