using System.Collections.Generic;

namespace MelsaTor
{
    /// <summary>
    /// An axis-aligned box of floats. A new box is empty (min at +infinity, max at -infinity)
    /// until AddPoint grows it.
    /// </summary>
    public class BoundingBox3f
    {
        public Vector3f min = new Vector3f(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        public Vector3f max = new Vector3f(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);

        public BoundingBox3f() { }

        public BoundingBox3f(Vector3f min, Vector3f max)
        {
            this.min = min;
            this.max = max;
        }

        public void AddPoint(Vector3f p)
        {
            for (int i = 0; i < 3; i++)
            {
                if (p[i] < min[i]) min[i] = p[i];
                if (p[i] > max[i]) max[i] = p[i];
            }
        }

        public Vector3f Side { get { return max - min; } }

        public Vector3f Center { get { return (min + max) / 2.0f; } }

        /// <summary>
        /// Each face as a quad of corner numbers (bit 0 picks max x, bit 1 max y, bit 2 max z),
        /// ordered so that (c1-c0)×(c2-c0) points out of the box.
        /// </summary>
        static readonly int[][] faces =
        {
            new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 }, // -X, +X
            new[] { 0, 1, 5, 4 }, new[] { 2, 6, 7, 3 }, // -Y, +Y
            new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, // -Z, +Z
        };

        /// <summary>
        /// The twelve triangles of the six faces, two per face, wound so that each normal
        /// (v1-v0)×(v2-v0) points outward.
        /// </summary>
        public List<Vector3f[]> Triangles
        {
            get
            {
                var corners = new Vector3f[8];
                for (int c = 0; c < 8; c++)
                    corners[c] = new Vector3f((c & 1) != 0 ? max.x : min.x, (c & 2) != 0 ? max.y : min.y, (c & 4) != 0 ? max.z : min.z);
                var tris = new List<Vector3f[]>();
                foreach (int[] f in faces)
                {
                    tris.Add(new[] { corners[f[0]], corners[f[1]], corners[f[2]] });
                    tris.Add(new[] { corners[f[0]], corners[f[2]], corners[f[3]] });
                }
                return tris;
            }
        }
    }
}
