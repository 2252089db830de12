/*
 * Pairs a Spline.Handle with a StrokeInstance in one object.
 */
using MelsaTor;

namespace PhysicsTestbed
{
	public class HandleInstance
	{
		public Spline.Handle handle;
		public StrokeInstance strokeInstance;
	}
}
