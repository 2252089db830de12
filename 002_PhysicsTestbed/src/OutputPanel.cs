/*
 * Docked panel holding a read-only status text box that fills it.
 */
using System.Windows.Forms;

namespace PhysicsTestbed
{
	public partial class OutputPanel : BasePanel
	{
		public OutputPanel()
		{
			InitializeComponent();
		}
	}
}
