using MelsaTor;

namespace PhysicsTestbed
{
    /// <summary>
    /// A 2D camera looking down Z: screen = (world - center) * zoom + screenCenter.
    /// </summary>
    public class Camera2d
    {
        public Vector2 center = Vector2.ZERO;
        public double zoom = 1;
        public Vector2 screenCenter = Vector2.ZERO;

        public Vector2 WorldToScreen(Vector3 point)
        {
            return (point.Vector2 - center) * zoom + screenCenter;
        }
    }
}
