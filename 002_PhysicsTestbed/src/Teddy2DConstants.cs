using System.Drawing;
using MelsaTor;

namespace PhysicsTestbed
{
	// gather all of the constant values in one location for tweaking later
	public class Teddy2DConstants
	{
		// STROKES /////////////////////////////////////////////////////////////////////////

		public static Color SelectedStrokeColor = Color.Red;
		/// <summary>
		/// Colour for strokes belonging to a selected part, set apart from the selected stroke
		/// itself.
		/// </summary>
		public static Color SelectedPartStrokeColor = Color.Pink;
		public static Color UnselectedStrokeColor = Color.Black;
		public static double DefaultLineThickness = 5.0;
	}
}
