/*
 * Base for dockable panels that hands each key press to the main window's key handlers, so a panel
 * with focus reacts to keys the same way the main window does.
 */
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms;

namespace PhysicsTestbed
{
    public class BasePanel : DockContent
    {
        public BasePanel()
        {
            // With KeyPreview on, the form sees key events before its child controls get them.
            this.KeyPreview = true;
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(BasePanel_PreviewKeyDown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(BasePanel_KeyDown);
        }
        
        private void BasePanel_KeyDown(object sender, KeyEventArgs e)
        {
            Program.window.renderBox_KeyDown(sender, e);
        }
        private void BasePanel_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Program.window.MainWindow_PreviewKeyDown(sender, e);
        }
    }
}
