using System.Windows.Forms;
using MelsaTor;

namespace PhysicsTestbed
{
    /// <summary>
    /// The view's drawing surface: sGl draws into it while it paints, or after MakeCurrent.
    /// </summary>
    public class RenderBox : Control
    {
        public RenderBox()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Selectable, true);
        }

        public void MakeCurrent()
        {
            sGl.Current = this;
        }
    }
}
