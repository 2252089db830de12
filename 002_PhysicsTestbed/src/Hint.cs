/*
 * Plain holder pairing an int color with a Vector2 position.
 */
using System.Windows.Forms;
using MelsaTor;

namespace PhysicsTestbed
{
	public class Hint
	{
		public int color;
		public Vector2 position;
	}
}
