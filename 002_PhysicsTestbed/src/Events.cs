/*
 * Declares two parameterless void delegate types for current-frame and selection change
 * notifications.
 */
namespace PhysicsTestbed
{
  public delegate void CurrentFrameChangedDelegate();
  public delegate void SelectionChangedDelegate();
}
