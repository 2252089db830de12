namespace MelsaTor
{
    /// <summary>
    /// A vertex of a 2D polygon: its position and its index in the polygon's vertex list.
    /// </summary>
    public class Vertex2
    {
        public Vector2 pos;
        public int index;

        public Vertex2() { }
        public Vertex2(Vector2 pos)
        {
            this.pos = pos;
        }
    }
}
