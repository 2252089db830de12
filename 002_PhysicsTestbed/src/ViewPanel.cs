using System.Windows.Forms;
using MelsaTor;

namespace PhysicsTestbed
{
    /// <summary>
    /// The document panel that shows the cartoon. Screen = (world - ScreenCenter) * Zoom + the
    /// render box's centre; the view's InputHandler holds both, so its MouseWorldPos follows them.
    /// </summary>
    public class ViewPanel : BasePanel
    {
        public const double ZoomStep = 1.25;

        public RenderBox renderBox = new RenderBox();
        public InputHandler input = new InputHandler();

        public ViewPanel()
        {
            Text = "View";
            CloseButton = false;
            CloseButtonVisible = false;
            renderBox.Dock = DockStyle.Fill;
            renderBox.BackColor = System.Drawing.Color.White;
            Controls.Add(renderBox);
            input.Initialize(renderBox);
            // The key goes to the render box once it is clicked, so that panel shortcuts reach it.
            renderBox.MouseDown += (s, e) => renderBox.Focus();
        }

        public Vector2 ScreenCenter
        {
            get { return input.ScreenCenter; }
            set
            {
                input.ScreenCenter = value;
                renderBox.Invalidate();
            }
        }

        public double Zoom
        {
            get { return input.Zoom; }
            set
            {
                input.Zoom = value;
                renderBox.Invalidate();
            }
        }

        public void ZoomIn()
        {
            Zoom *= ZoomStep;
        }

        public void ZoomOut()
        {
            Zoom /= ZoomStep;
        }
    }
}
