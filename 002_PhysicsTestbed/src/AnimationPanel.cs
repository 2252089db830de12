using System.Windows.Forms;

namespace PhysicsTestbed
{
    /// <summary>
    /// Holds the timeline that picks the current animation frame.
    /// </summary>
    public class AnimationPanel : BasePanel
    {
        public Timeline timeline = new Timeline();

        public AnimationPanel()
        {
            Text = "Animation";
            CloseButton = false;
            CloseButtonVisible = false;
            timeline.Dock = DockStyle.Fill;
            Controls.Add(timeline);
        }
    }
}
