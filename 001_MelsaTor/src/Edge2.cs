using System.Xml.Serialization;

namespace MelsaTor
{
    /// <summary>
    /// An edge of a 2D polygon between two of its vertices, with a slot for data cached on it.
    /// </summary>
    public class Edge2
    {
        public Vertex2 a, b;
        [XmlIgnore]
        public object cachedData;

        public Edge2() { }
        public Edge2(Vertex2 a, Vertex2 b)
        {
            this.a = a;
            this.b = b;
        }

        public LineSegment2 LineSegment2 { get { return new LineSegment2(a.pos, b.pos); } }
    }
}
