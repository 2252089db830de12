namespace MelsaTor
{
    /// <summary>
    /// An infinite 2D line through point along direction.
    /// </summary>
    public class Line2
    {
        public Vector2 point;
        public Vector2 direction;

        public Line2(Vector2 point, Vector2 direction)
        {
            this.point = point;
            this.direction = direction;
        }
    }
}
