/*
 * Declares an angle-change delegate and a frame record made of a vector index plus three
 * fractional doubles.
 */
using MelsaTor;

namespace PhysicsTestbed
{
  public delegate void AngleChangedDelegate();
  
  public struct AnimationFrame
  {
    public Vector2 index;
  
    public double rotateFrac;
    public double zFrac;
    public double anchorAlpha;
  }
}
