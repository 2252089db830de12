namespace PhysicsTestbed
{
    /// <summary>
    /// The surface that a stroke lies on; RemovePolygon stores a removed visibility polygon's
    /// points under it.
    /// </summary>
    public class CustomSurface
    {
        public EdgeStrokeConstraint edgeStrokeConstraint;
    }
}
