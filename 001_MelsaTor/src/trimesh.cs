/*
 * Keeps a triangle mesh as one shared vertex list plus submeshes whose triangles reference those
 * vertices. Vertices, submeshes and triangles each store their position in the list that owns
 * them. CreateVertex, CreateSubmesh and CreateTriangle set that index, RemoveTriangle renumbers
 * the rest, and the copy code finds vertices by the stored index, so index and position must
 * agree. LoadObj fills a mesh from OBJ text and uses LoadMaterials for MTL files. The two cutting
 * methods split each triangle crossed by a four-sided polygon into three; the first also chains
 * the crossing points into a graph and fans its closed loops into capping triangles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
namespace MelsaTor
{
    public class TriMesh
    {
		public enum VertexTypeEnum { Standard, WithColor }
		/// <summary>
		/// Set only by the constructors; CreateVertex reads it to choose between Vertex and
		/// VertexWithColor.
		/// </summary>
		protected VertexTypeEnum vertexType;
		public VertexTypeEnum VertexType { get{return vertexType;} }
		public TriMesh()
		{
			vertexType = VertexTypeEnum.Standard;
		}
		public TriMesh(VertexTypeEnum vertexType)
		{
			this.vertexType = vertexType;
		}
		/// <summary>
		/// Builds an independent copy: new vertices with the same position, normal and texture
		/// coordinates, and new submeshes and triangles that point at the new vertices. The vertex
		/// type follows r. Of each submesh only mogreMaterialName is carried over, so material
		/// stays null. The colour of a VertexWithColor is not copied.
		/// </summary>
		public TriMesh(TriMesh r)
		{
			vertexType = r.VertexType;
			// Vertices are recreated in r's list order, so the k-th new vertex has index k and
			// sits at position k.
			foreach(Vertex oldVertex in r.vertices)
			{
				Vertex newVertex = CreateVertex();
				newVertex.p = oldVertex.p;
				newVertex.n = oldVertex.n;
				newVertex.textureCoordinates = oldVertex.textureCoordinates;
			}
			foreach(Submesh oldSubmesh in r.submeshes)
			{
				Submesh newSubmesh = CreateSubmesh();
				newSubmesh.mogreMaterialName = oldSubmesh.mogreMaterialName;
				foreach(Triangle oldTriangle in oldSubmesh.triangles)
				{
					Triangle newTriangle = newSubmesh.CreateTriangle();
					// The old vertex's stored index selects the new vertex. This is right only
					// while every vertex of r has an index equal to its list position;
					// SetVertexIndices restores that.
					for(int i = 0; i < 3; i++)
						newTriangle.v[i] = vertices[(int)oldTriangle.v[i].index];
				}
			}
		}
        public List<Submesh> submeshes = new List<Submesh>();
        public List<Vertex> vertices = new List<Vertex>();
        /// <summary>
        /// Group of triangles sharing one material. index is its position in mesh.submeshes and
        /// mesh points back at the owner; CreateSubmesh sets both, and CreateTriangleCopy needs
        /// mesh to be set.
        /// </summary>
        public class Submesh
        {
            public int index = -1;
            public Material material;
            public TriMesh mesh;
            public List<Triangle> triangles = new List<Triangle>();
            public string mogreMaterialName;
            /// <summary>
            /// Appends an empty triangle whose index is the count before the add, so the fourth
            /// triangle gets 3 and index matches position. Its three vertex slots stay null until
            /// filled.
            /// </summary>
            public Triangle CreateTriangle()
            {
                Triangle r = new Triangle();
                r.index = triangles.Count;
				triangles.Add(r);
				r.submesh = this;
                return r;
            }

            /// <summary>
            /// The corner order sets the direction Triangle.Normal reports, (v1 - v0) x (v2 - v0).
            /// </summary>
            public Triangle CreateTriangle(Vertex v0, Vertex v1, Vertex v2)
            {
                Triangle r = CreateTriangle();
                r.v[0] = v0;
                r.v[1] = v1;
                r.v[2] = v2;
                return r;
            }

            /// <summary>
            /// Each corner reuses the first vertex of this mesh whose position compares equal to
            /// the source corner, or creates one. It then overwrites that vertex's normal and
            /// texture coordinates, so when several copied corners land on one vertex, the last
            /// copy's values win.
            /// </summary>
            public Triangle CreateTriangleCopy(Triangle r)
            {
                Triangle newTriangle = CreateTriangle();
                for (int i = 0; i < 3; ++i) {
                    newTriangle.v[i] = mesh.FindOrCreateVertex(r.v[i].p);
                    newTriangle.v[i].n = r.v[i].n;
                    newTriangle.v[i].textureCoordinates = r.v[i].textureCoordinates;
                }
                return newTriangle;
            }

            /// <summary>
            /// Removes by stored index, then decrements each later index so indices still match
            /// positions. Removing index 2 from five triangles turns 3 and 4 into 2 and 3. r must
            /// belong to this submesh and carry a current index; afterwards its index is -1.
            /// </summary>
            public void RemoveTriangle(Triangle r)
            {
                triangles.RemoveAt(r.index);
                for (int i = r.index; i < triangles.Count; ++i)
                    triangles[i].index--;
                r.index = -1;
            }
        }

        /// <summary>
        /// One face: three vertex references in v, its position in submesh.triangles as index, and
        /// a touchInt mark written by BuildFromSubsetOfExistingMesh.
        /// </summary>
        public class Triangle
        {
			const float SMALL_NUM = 0.000001f;
			public Submesh submesh;
            public Vertex[] v = new Vertex[3];
            public int index = -1;
			public int touchInt = -1;
			/// <summary>
			/// The box is centred on the origin with half-extents maxbox, and the plane is normal·x
			/// + d = 0. Per axis the code picks the box corner furthest against the normal (vmin)
			/// and the corner furthest along it (vmax). If even vmin is on the positive side, the
			/// whole box is, so they do not overlap. Otherwise the plane crosses the box when vmax
			/// is on or above it.
			/// </summary>
			private bool planeBoxOverlap(Vector3f normal, float d, Vector3f maxbox)
			{
				  int q;
				  Vector3f vmin = new Vector3f();
				  Vector3f vmax = new Vector3f();
				  for(q=0;q<=2;q++)
				  {
					if(normal[q]>0.0f)
					{
					  vmin[q]=-maxbox[q];
					  vmax[q]= maxbox[q];
					}
					else
					{
					  vmin[q]= maxbox[q];
					  vmax[q]=-maxbox[q];
					}
				  }
				  if(normal.Dot(vmin)+d>0.0f) return false;
				  if(normal.Dot(vmax)+d>=0.0f) return true;

				  return false;
				}

			/// <summary>
			/// Half the length of the cross product of two edges. For corners (0,0,0), (1,0,0) and
			/// (0,1,0) the cross product is (0,0,1), which gives 0.5.
			/// </summary>
			public double Area
			{
				get
				{
					return System.Math.Abs(0.5f * (v[1].p - v[0].p).CrossProduct(v[2].p - v[0].p).Length());
				}
			}
			/// <summary>
			/// Runs separating axis tests on 13 axes: nine edge-by-box-axis cross products, the
			/// three box axes and the triangle normal. The first axis that separates the two
			/// returns false; true means no axis did.
			/// </summary>
			private bool triBoxOverlap(Vector3f boxcenter, Vector3f boxhalfsize, Vector3f[] triverts)
			{
				/*    use separating axis theorem to test overlap between triangle and box */
				/*    need to test for overlap in these directions: */
				/*    1) the {x,y,z}-directions (actually, since we use the AABB of the triangle */
				/*       we do not even need to test these) */
				/*    2) normal of the triangle */
				/*    3) crossproduct(edge from tri, {x,y,z}-directin) */
				/*       this gives 3x3=9 more tests */

				Vector3f v0;
				Vector3f v2;
				Vector3f v1;
				Vector3f e0;
				Vector3f e1;
				Vector3f e2;
				float min;
				float max, p0, p1, p2, rad, fex, fey, fez;
				Vector3f normal;

				/* move everything so that the boxcenter is in (0,0,0) */
				v0 = triverts[0] - boxcenter;
				v1 = triverts[1] - boxcenter;
				v2 = triverts[2] - boxcenter;

				/* compute triangle edges */
				e0 = v1 - v0;
				e1 = v2 - v1;
				e2 = v0 - v2;

				/* Bullet 3:  */
				/*  test the 9 tests first (this was faster) */
				fex = System.Math.Abs(e0.x);
				fey = System.Math.Abs(e0.y);
				fez = System.Math.Abs(e0.z);
				// Projects onto e0 x X. v0 and v1 differ by e0, which is perpendicular to this
				// axis, so they project to the same value and v0 and v2 suffice.
				p0 = e0.z * v0.y - e0.y * v0.z;
				p2 = e0.z * v2.y - e0.y * v2.z;
				if (p0 < p2) { min = p0; max = p2; } else { min = p2; max = p0; }
				// rad is the box's half-size projected onto the axis; with half-size (1,1,1) and
				// e0 = (0,2,3) it is 3 + 2 = 5.
				rad = fez * boxhalfsize.y + fey * boxhalfsize.z;
				// The triangle's interval [min, max] lies wholly outside [-rad, rad], so this axis
				// separates them.
				if (min > rad || max < -rad) return false;

				p0 = -e0.z * v0.x + e0.x * v0.z;
				p2 = -e0.z * v2.x + e0.x * v2.z;
				if (p0 < p2) { min = p0; max = p2; } else { min = p2; max = p0; }
				rad = fez * boxhalfsize.x + fex * boxhalfsize.z;
				if (min > rad || max < -rad) return false;

				// Uses v1 and v2, which gives the same interval because v0 and v1 share a
				// projection.
				p1 = e0.y * v1.x - e0.x * v1.y;
				p2 = e0.y * v2.x - e0.x * v2.y;
				if (p2 < p1) { min = p2; max = p1; } else { min = p1; max = p2; }
				rad = fey * boxhalfsize.x + fex * boxhalfsize.y;
				if (min > rad || max < -rad) return false;

				// The same three axes for e1 = v2 - v1. Here v1 and v2 share each projection, so
				// the pairs pair v0 with v2 or v1.
				fex = System.Math.Abs(e1.x);
				fey = System.Math.Abs(e1.y);
				fez = System.Math.Abs(e1.z);
				p0 = e1.z * v0.y - e1.y * v0.z;
				p2 = e1.z * v2.y - e1.y * v2.z;
				if (p0 < p2) { min = p0; max = p2; } else { min = p2; max = p0; }
				rad = fez * boxhalfsize.y + fey * boxhalfsize.z;
				if (min > rad || max < -rad) return false;

				p0 = -e1.z * v0.x + e1.x * v0.z;
				p2 = -e1.z * v2.x + e1.x * v2.z;
				if (p0 < p2) { min = p0; max = p2; } else { min = p2; max = p0; }
				rad = fez * boxhalfsize.x + fex * boxhalfsize.z;
				if (min > rad || max < -rad) return false;

				p0 = e1.y * v0.x - e1.x * v0.y;
				p1 = e1.y * v1.x - e1.x * v1.y;
				if (p0 < p1) { min = p0; max = p1; } else { min = p1; max = p0; }
				rad = fey * boxhalfsize.x + fex * boxhalfsize.y;
				if (min > rad || max < -rad) return false;

				// The same for e2 = v0 - v2, where v0 and v2 share each projection.
				fex = System.Math.Abs(e2.x);
				fey = System.Math.Abs(e2.y);
				fez = System.Math.Abs(e2.z);
				p0 = e2.z * v0.y - e2.y * v0.z;
				p1 = e2.z * v1.y - e2.y * v1.z;
				if (p0 < p1) { min = p0; max = p1; } else { min = p1; max = p0; }
				rad = fez * boxhalfsize.y + fey * boxhalfsize.z;
				if (min > rad || max < -rad) return false;

				p0 = -e2.z * v0.x + e2.x * v0.z;
				p1 = -e2.z * v1.x + e2.x * v1.z;
				if (p0 < p1) { min = p0; max = p1; } else { min = p1; max = p0; }
				rad = fez * boxhalfsize.x + fex * boxhalfsize.z;
				if (min > rad || max < -rad) return false;

				p1 = e2.y * v1.x - e2.x * v1.y;
				p2 = e2.y * v2.x - e2.x * v2.y;
				if (p2 < p1) { min = p2; max = p1; } else { min = p1; max = p2; }
				rad = fey * boxhalfsize.x + fex * boxhalfsize.y;
				if (min > rad || max < -rad) return false;

				/* Bullet 1: */
				/*  first test overlap in the {x,y,z}-directions */
				/*  find min, max of the triangle each direction, and test for overlap in */
				/*  that direction -- this is equivalent to testing a minimal AABB around */
				/*  the triangle against the AABB */

				/* test in X-direction */
				min = System.Math.Min(System.Math.Min(v0.x, v1.x), v2.x);
				max = System.Math.Max(System.Math.Max(v0.x, v1.x), v2.x);
				if (min > boxhalfsize.x || max < -boxhalfsize.x) return false;

				/* test in Y-direction */
				min = System.Math.Min(System.Math.Min(v0.y, v1.y), v2.y);
				max = System.Math.Max(System.Math.Max(v0.y, v1.y), v2.y);
				if (min > boxhalfsize.y || max < -boxhalfsize.y) return false;

				/* test in Z-direction */
				min = System.Math.Min(System.Math.Min(v0.z, v1.z), v2.z);
				max = System.Math.Max(System.Math.Max(v0.z, v1.z), v2.z);
				if (min > boxhalfsize.z || max < -boxhalfsize.z) return false;

				/* Bullet 2: */
				/*  test if the box intersects the plane of the triangle */
				/*  compute plane equation of triangle: normal*x+d=0 */
				normal = e0.CrossProduct(e1);
				float d = normal.Dot(v0);
				if (!planeBoxOverlap(normal, d, boxhalfsize)) return false;

				return true;   /* box and triangle overlaps */
			}
			/// <summary>
			/// Side is halved to give the half-extents that triBoxOverlap expects; the test uses
			/// the vertices' current positions.
			/// </summary>
			public bool IntersectsBox(BoundingBox3f box)
			{
				return triBoxOverlap(box.Center, box.Side/2.0f, new Vector3f[]{v[0].p, v[1].p, v[2].p});
			}

			/// <summary>
			/// Normalised (v1 - v0) x (v2 - v0), so it points toward the side from which v0, v1, v2
			/// run counterclockwise. It is recomputed on every read.
			/// </summary>
			public Vector3f Normal
			{
				get
				{
					Vector3f sideA = v[1].p - v[0].p;
					return sideA.CrossProduct(v[2].p - v[0].p).NormalizedCopy();
				}
			}

        }

        /// <summary>
        /// Corner data shared by triangles: the owning mesh, index as the position in
        /// mesh.vertices, position p, normal n and texture coordinates.
        /// </summary>
        public class Vertex
        {
            public TriMesh mesh;
            public uint index;
            public Vector3f p;
            public Vector3f n;
			public Vector2f textureCoordinates;

			public override string ToString()
			{
				return p.ToString();
			}
			/// <summary>
			/// Scratch mark written and compared by BuildFromSubsetOfExistingMesh; -1 until then.
			/// </summary>
			public int touchInt = -1;
        }
		/// <summary>
		/// CreateVertex builds this type when the mesh's VertexType is WithColor; its colour starts
		/// as white.
		/// </summary>
		public class VertexWithColor : Vertex
		{
			public MyColor diffuseColor = MyColor.White;
		}
		/// <summary>
		/// Builds a new Standard mesh holding only the listed triangles. It marks them and their
		/// vertices, then copies the marked vertices in old list order while recording old index to
		/// new index. It then walks every old submesh and creates one new submesh for each, empty
		/// ones too, so submesh positions match, recreating only the marked triangles. The grouping
		/// of the argument lists plays no part in the output.
		/// </summary>
		public static TriMesh BuildFromSubsetOfExistingMesh(TriMesh oldMesh, List<List<Triangle>> triangles)
		{
			TriMesh newMesh = new TriMesh();

			// Touch the existing verts and triangles
			int currentTouch = Tools.Random.Next();
			foreach(List<Triangle> submesh in triangles)
			{
				foreach(Triangle t in submesh)
				{
					t.touchInt = currentTouch;
					foreach(Vertex v in t.v)
						v.touchInt = currentTouch;
				}
			}

			// Keys are old Vertex.index values, so those must be distinct; values are positions in
			// newMesh.vertices.
			Dictionary<uint, uint> vertexLookup = new Dictionary<uint, uint>();//id in old mesh -> id in new mesh
			// Since we touched those verts, we can now point to them
			foreach(Vertex v in oldMesh.vertices)
			{
				if(v.touchInt == currentTouch)
				{
					Vertex newVert = newMesh.CreateVertex();
					newVert.p = v.p;
					newVert.n = v.n;
					newVert.textureCoordinates = v.textureCoordinates;
					vertexLookup[v.index] = newVert.index;
				}
			}
			// Now copy the submeshes - in THEORY, that means we're doing CreateTriangleCopy for each triangle we want.
			foreach(Submesh sm in oldMesh.submeshes)
			{
				Submesh newSm = newMesh.CreateSubmesh();
				newSm.mogreMaterialName = sm.mogreMaterialName;

				foreach(Triangle t in sm.triangles)
				{
					// Every vertex of a marked triangle was marked, so each corner found in
					// oldMesh.vertices has a lookup entry.
					if(t.touchInt != currentTouch)
						continue;//We didn't want this triangle in the output
					Triangle newTriangle = newSm.CreateTriangle();
					for (int i = 0; i < 3; ++i)
						newTriangle.v[i] = newMesh.vertices[(int)vertexLookup[t.v[i].index]];
				}
			}
			return newMesh;
		}
        /// <summary>
        /// For every existing triangle, adds a twin with v1 and v2 swapped, so its Normal points
        /// the other way. The twin shares the same vertices, so vertex normals are not flipped, and
        /// each submesh ends with twice its triangles.
        /// </summary>
        public void AddBackfaces()
        {
            foreach (Submesh r in submeshes)
            {
                // CreateTriangle appends to r.triangles, and changing a List during a foreach over
                // it throws, so the loop runs over a snapshot.
                List<Triangle> triangles = new List<Triangle>(r.triangles);
                foreach (Triangle t in triangles)
                {
                    r.CreateTriangle(t.v[0], t.v[2], t.v[1]);
                }
            }
        }

        /// <summary>
        /// Grows the box by every vertex position, including vertices that no triangle uses.
        /// </summary>
        public BoundingBox3f CalculateBoundingBox()
        {
            BoundingBox3f bb = new BoundingBox3f();
            vertices.ForEach(v => bb.AddPoint(v.p));
            return bb;
        }

        /// <summary>
        /// Rewrites each index to its list position. This is needed after the list changes other
        /// than through CreateVertex, because the copy and subset code look vertices up by index.
        /// </summary>
        public void SetVertexIndices()
        {
            for (uint i = 0; i < vertices.Count; ++i)
                vertices[(int)i].index = i;
        }

        /// <summary>
        /// index is the count before the add, so it equals the new submesh's position.
        /// </summary>
        public Submesh CreateSubmesh()
        {
            Submesh r = new Submesh();
            r.index = submeshes.Count;
            r.mesh = this;
            submeshes.Add(r);
            return r;
        }

        /// <summary>
        /// VertexType picks the subclass. index is the count before the add, for example 0 for the
        /// first vertex, so it matches the position.
        /// </summary>
        public Vertex CreateVertex()
        {
			Vertex r;
			if(VertexType == VertexTypeEnum.Standard)
				r = new Vertex();
			else
				r = new VertexWithColor();
            r.mesh = this;
            r.index = (uint)vertices.Count;
            vertices.Add(r);
            return r;
        }

		/// <summary>
		/// Multiplies every vertex position by scaling; normals are left unchanged.
		/// </summary>
		public void ScaleVertices(Vector3f scaling)
		{
			foreach(Vertex v in vertices)
				v.p *= scaling;
		}

        public Vertex CreateVertex(Vector3f position)
        {
            Vertex r = CreateVertex();
            r.p = position;
            return r;
        }

        /// <summary>
        /// Linear search using == on positions, so each call costs time in proportion to the vertex
        /// count. A newly created vertex gets only a position.
        /// </summary>
        public Vertex FindOrCreateVertex(Vector3f position)
        {
            Vertex r = vertices.FirstOrDefault(vert => vert.p == position);
            if (r == null)
            {
                r = CreateVertex();
                r.p = position;
            }
            return r;
        }

        public Vertex FindVertex(Vector3f position)
        {
            return vertices.FirstOrDefault(v => v.p == position);
        }

		/// <summary>
		/// Gives each face a flat normal. Every vertex is replaced by one new vertex per distinct
		/// face normal among the triangles that use it, and those triangles are rewired to it. A
		/// cube corner used by six triangles on three faces becomes three vertices, each with one
		/// face's normal. The old vertices leave the list; the new ones keep position and texture
		/// coordinates and get fresh indices.
		/// </summary>
		public void SetVertexNormalsFromFacesWithoutAveraging()
		{
			List<Vertex> oldVertices = vertices;
			// New vertices go into a fresh list through CreateVertex, so indices restart at 0
			// while oldVertices is walked.
			vertices = new List<Vertex>();
			//for each poly, find the three verts, set the normal for each of them, and replace them
			var allTriangles = submeshes.SelectMany(s => s.triangles).ToList();
			var trianglesForVertex = new Dictionary<Vertex, List<Triangle>>();
			foreach(var triangle in allTriangles)
			{
				for(int i = 0; i < 3; i++)
				{
					Vertex v = triangle.v[i];
					if(!trianglesForVertex.ContainsKey(v))
						trianglesForVertex[v] = new List<Triangle>();
					trianglesForVertex[v].Add(triangle);
				}
			}
			foreach(var oldVertex in oldVertices)
			{
				// A vertex that no triangle uses has no entry, and the dictionary indexer throws
				// KeyNotFoundException for it.
				var trianglesUsingVertex = trianglesForVertex[oldVertex];
				var distinctNormals = trianglesUsingVertex.Select(t => t.Normal).ToUniqueList();
				foreach(var normal in distinctNormals)
				{
					Vertex newVert = CreateVertex();
					newVert.p = oldVertex.p;
					newVert.n = normal;
					newVert.textureCoordinates = oldVertex.textureCoordinates;
					// Rewiring a corner to a vertex at the same position leaves each triangle's
					// Normal unchanged, so this lazily evaluated filter still matches while the
					// loop below rewires.
					var trianglesToChange = trianglesUsingVertex.Where(t => t.Normal == normal);
					foreach(var triangle in trianglesToChange)
					{
						// replace any appearnce of oldVertex with newVert, otherwise keeping the triangle the same.
						for(int i = 0; i < 3; i++)
						{
							// Only corners still pointing at oldVertex change; the triangle's
							// other corners stay as they are.
							if(triangle.v[i] == oldVertex)
								triangle.v[i] = newVert;
						}
					}
				}
			}
		}
        /// <summary>
        /// Parses an OBJ file into a new mesh, multiplying positions by scaling, and returns null
        /// when the file or a referenced material file cannot be opened. Only the first three
        /// corners of a face are read, each as position/texture/normal indices. Unhandled keywords
        /// are skipped. Corners with equal position, normal and texture coordinates share one
        /// Vertex. A final pass reorders each triangle against the normal of its first vertex.
        /// </summary>
        public static TriMesh LoadObj(string filename, Vector3f scaling)
        {
            //We have to create materials separately before we create submeshes.
            Dictionary<string, Material> materials = new Dictionary<string, Material>();

            List<Vector3f> vertexPositions = new List<Vector3f>();
            List<Vector3f> normals = new List<Vector3f>();
            List<Vector2f> textureCoordinates = new List<Vector2f>();
            Dictionary<Vector3f, List<Vertex>> vertices = new Dictionary<Vector3f, List<Vertex>>();
            Submesh currentSubmesh = null;
            int numTriangles = 0;

            FileStream fs;
            try
            {
                // On failure the error is logged and null is returned; nothing is thrown.
                fs = File.Open(filename, FileMode.Open);
            }
            catch (Exception e)
            {
                Logging.RecoverableError("Error trying to open mesh file " + filename + ": " + e.Message);
                return null;
            }
			StreamReader sr = new StreamReader(fs);
			char[] newline = new char[] { '\n' };
            // Splits the text at '\n' and each line at whitespace, dropping empty tokens and empty
            // lines, so each queue holds one line's tokens with the keyword first. A trailing '\r'
            // counts as whitespace and disappears.
            List<Queue<string>> fileLines = new List<Queue<string>>(sr.ReadToEnd().Split(newline).Select(l => new Queue<string>(l.Split(null).Where(s => s.Trim() != ""))).Where(l => l.Count > 0));
            fs.Close();

            string directory = Path.GetDirectoryName(filename);

            TriMesh mesh = new TriMesh();

            foreach (var line in fileLines)
            {
                string keyWord = line.Dequeue();

                if (keyWord == "g")	//New group
                {
                    // A new submesh starts only when none exists or the current one already has
                    // triangles; otherwise the empty current one is reused. The group name is read
                    // and discarded.
                    if (currentSubmesh == null || currentSubmesh.triangles.Count > 0)	//If the current group is not empty
                    {
                        if (line.Count > 0)
                            line.Dequeue();
                        currentSubmesh = mesh.CreateSubmesh();
                    }
                }
                else if (keyWord == "mtllib")
                {
                    string materialFilename = "";
                    // The remaining tokens are rejoined with single spaces, so a file name with
                    // spaces survives, although runs of spaces collapse to one.
                    while (line.Count > 0)
                        materialFilename += line.Dequeue() + " ";
                    materialFilename = materialFilename.Trim();
                    string materialPath = Path.Combine(directory, materialFilename);
                    // A material file that cannot be opened fails the whole load.
                    if (!LoadMaterials(materialPath, materials))
                        return null;
                }
                else if (keyWord == "usemtl")
                {
                    string materialName = line.Dequeue();
                    // An undefined material name makes the dictionary indexer throw
                    // KeyNotFoundException.
                    Material material = materials[materialName];

                    // A submesh that already has a material is not reassigned; a new one is
                    // started. A submesh just made by g and still without a material takes this
                    // one.
                    if (currentSubmesh == null || currentSubmesh.material != null)// If the current group is not empty;
                    {
                        currentSubmesh = mesh.CreateSubmesh();
                    }
                    currentSubmesh.material = material;
                }
                else if (keyWord == "v")
                {
                    Vector3f vertexPosition = Vector3f.ZERO;
                    vertexPosition.X = (float)Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    vertexPosition.Y = (float)Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    vertexPosition.Z = (float)Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
					vertexPosition *= scaling;
                    vertexPositions.Add(vertexPosition);
                    // A repeated scaled position replaces the candidate list, so later faces no
                    // longer find the vertices made for the earlier entry and build new ones.
                    vertices[vertexPosition] = new List<Vertex>();
                }
                else if (keyWord == "vn")
                {
                    Vector3f normal = Vector3f.ZERO;
                    normal.X = (float)Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    normal.Y = (float)Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    normal.Z = (float)Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    normals.Add(normal);
                }
                else if (keyWord == "vt")
                {
                    Vector2f texCoord = Vector2f.ZERO;
                    texCoord.X = (float)Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    texCoord.Y = (float)Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    textureCoordinates.Add(texCoord);
                }
                else if (keyWord == "f")
                {
                    // A face needs an earlier g or usemtl line; otherwise currentSubmesh is null
                    // and this call throws NullReferenceException.
                    Triangle triangle = currentSubmesh.CreateTriangle();
                    for (int i = 0; i < 3; ++i)
                    {
                        // A corner missing its texture or normal index gives too few parts or an
                        // empty part, and the parsing below throws.
                        string[] indices = line.Dequeue().Split(new char[] { '/' });
                        int vertexIndex = Convert.ToInt32(indices[0]);
                        int textureCoordsIndex = Convert.ToInt32(indices[1]);
                        int normalIndex = Convert.ToInt32(indices[2]);

                        // OBJ indices count from 1. "3/5/2" takes the third position, the fifth
                        // texture coordinate and the second normal.
                        Vector3f p = vertexPositions[vertexIndex - 1];
                        Vector3f n = normals[normalIndex - 1];
                        Vector2f t = textureCoordinates[textureCoordsIndex - 1];
                        bool vertexFound = false;
                        List<Vertex> vertexList = vertices[p];
                        // A vertex is reused only when position, normal and texture coordinates
                        // all compare equal. "3/5/2" twice gives one vertex, while "3/6/2" adds a
                        // second vertex at the same position.
                        foreach (Vertex vertex in vertexList)
                        {
                            if (vertex.p == p && vertex.n == n && vertex.textureCoordinates == t)
                            {
                                triangle.v[i] = vertex;
                                vertexFound = true;
                                break;
                            }
                        }
                        if (!vertexFound)
                        {
                            Vertex vertex = mesh.CreateVertex();
                            vertex.p = p;
                            vertex.n = n;
                            vertices[p].Add(vertex);
                            triangle.v[i] = vertex;
                        }
                        triangle.v[i].textureCoordinates = textureCoordinates[textureCoordsIndex - 1];
                    }
                    numTriangles++;
                }
                else if (keyWord == "#")
                {
                }
            }

            //We do this because the raytracer from HW1 used the non-reversed triangle ordering
            foreach (Submesh submesh in mesh.submeshes)
            {
                foreach (Triangle t in submesh.triangles)
                {
                    // (v2 - v0) x (v1 - v0) is the opposite of Triangle.Normal's cross product, so
                    // a positive dot means Normal points against the first vertex's normal.
                    // Reversing the array flips the face so it no longer does.
                    Vector3f sideA = t.v[2].p - t.v[0].p;
                    if (sideA.CrossProduct(t.v[1].p - t.v[0].p).Dot(t.v[0].n) > 0)
                        t.v = t.v.Reverse().ToArray();
                }
            }
            return mesh;
        }

        /// <summary>
        /// Fills materials from an MTL file, keyed by the newmtl name, and returns false only when
        /// the file cannot be opened. Colours take three components with alpha fixed at 1. A later
        /// newmtl with a name already used replaces the earlier entry.
        /// </summary>
        private static bool LoadMaterials(string filename, Dictionary<string, Material> materials)
        {
            FileStream fs;
            try
            {
                fs = File.Open(filename, FileMode.Open);
            }
            catch (Exception e)
            {
                Logging.RecoverableError("Error trying to open material file " + filename + ": " + e.Message);
                return false;
            }
			StreamReader sr = new StreamReader(fs);
			char[] newline = new char[] { '\n' };
			List<Queue<string>> fileLines = new List<Queue<string>>(sr.ReadToEnd().Split(newline).Select(l => new Queue<string>(l.Split(null).Where(s => s.Trim() != ""))).Where(l => l.Count > 0));
            fs.Close();

            string directory = Path.GetDirectoryName(filename);

            // The material being built; a property line before the first newmtl finds it null and
            // throws NullReferenceException.
            Material material = null;
            string materialName = "";
            foreach (var line in fileLines)
            {
                string keyWord = line.Dequeue();

                if (keyWord == "newmtl")
                {
                    // A material is stored only when its block ends, at the next newmtl or after
                    // the loop.
                    if (materialName != "")
                        materials[materialName] = material;
                    materialName = line.Dequeue();
                    material = new Material();
                }
                else if (keyWord == "Ka")
                {
                    MyColor newColor = new MyColor();
                    newColor.R = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.G = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.B = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    // No handled keyword sets alpha, so a material with a Kd line has diffuse
                    // alpha 1 and Transparent is false.
                    newColor.A = 1.0f;
                    material.ambient = newColor;
                }
                else if (keyWord == "Kd")
                {
                    MyColor newColor = new MyColor();
                    newColor.R = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.G = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.B = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.A = 1.0f;
                    material.diffuse = newColor;
                }
                else if (keyWord == "Ks")
                {
                    MyColor newColor = new MyColor();
                    newColor.R = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.G = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.B = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.A = 1.0f;
                    material.specular = newColor;
                }
                else if (keyWord == "Ke")
                {
                    MyColor newColor = new MyColor();
                    newColor.R = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.G = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.B = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    newColor.A = 1.0f;
                    material.emissive = newColor;
                }
                else if (keyWord == "Ns")
                {
                    // Values out of range are logged and clamped: 200 becomes 128 and -5 becomes
                    // 0.
                    material.shininess = Convert.ToDouble(line.Dequeue(), CultureInfo.InvariantCulture);
                    if(material.shininess > 128)
                    {
                        Logging.RecoverableError("Shininess value from material file " + filename + " is too high (" + material.shininess + ")");
                        material.shininess = 128;
                    }
                    if (material.shininess < 0)
                    {
                        Logging.RecoverableError("Shininess value from material file " + filename + " is negative (" + material.shininess + ")");
                        material.shininess = 0;
                    }
                }
                else if (keyWord == "map_Kd")
                {
                    // Only the next token is taken, unlike mtllib, so a name with spaces is cut at
                    // the first one. The path is resolved against the MTL folder and passed to
                    // sGl.LoadTexture.
                    material.textureFilename = line.Dequeue();
                    string texturePath = Path.Combine(directory, material.textureFilename);
                    material.texture = sGl.LoadTexture(texturePath);
                }
                else if (keyWord == "#")
                {
                }
            }
            if (materialName != "")
                materials[materialName] = material;
            return true;
        }

		/// <summary>
		/// Cuts the mesh with a planar four-cornered polygon. Each candidate triangle that crosses
		/// the polygon at exactly two distinct points yields a directed graph edge. Edges are
		/// stitched at shared endpoints, and the corners and polygon outline close the chains.
		/// Closed loops are then extracted and fanned into two-sided capping triangles in
		/// cappingPolygonsSubmesh, and the crossed triangles are split within their own submeshes.
		/// g receives the full graph, or null when nothing crosses and some corner lies outside the
		/// mesh.
		/// </summary>
		public void IntersectMeshWithPlanarFourSidedPolygon(Submesh cappingPolygonsSubmesh,
			List<Triangle> potentiallyIntersectingTriangles, Vector3f[] polygon, bool[] polygonVertexInsideMesh, Point3 offset,
			out List<Triangle> positiveCappingFacets, out List<Triangle> negativeCappingFacets, out Graph<FractureCappingNodeData> g, bool addCappingFacets)
		{
			positiveCappingFacets = new List<Triangle> ();
			negativeCappingFacets = new List<Triangle>();
			// Capping vertices take this vector or its negative as normal, and graph edges are
			// oriented against it.
			Vector3f offsetVec = offset.Vector3f;
			// The cut plane comes from the first three corners, so the fourth is taken to lie in
			// it.
			Planef plane = Planef.FromThreePoints(polygon[0], polygon[1], polygon[2]);
			BoundingBox3f polyBounds = new BoundingBox3f();
			foreach(Vector3f p in polygon)
				polyBounds.AddPoint(p);
			// Intersect each triangle with the normal line (roughly) and build a node for each intersection, storing
			// which triangle produced it.
			var theseTriangles = potentiallyIntersectingTriangles.Where(t => !plane.AllOnOneSide(t.v.Select(v => v.p)));
			var graph = new Graph<FractureCappingNodeData>();
			var loops = new List<Graph<FractureCappingNodeData>>();
			var goodTriangles = new List<Triangle>();
			var allNewNodes = new List<Node<FractureCappingNodeData>>();
			// Holds up to two crossing nodes per triangle, in the order they were found.
			var nodesForTriangle = new Dictionary<Triangle, Node<FractureCappingNodeData>[]>();
			foreach(Triangle t in theseTriangles)
				nodesForTriangle[t] = new Node<FractureCappingNodeData>[2];
			foreach(Triangle t in theseTriangles)
			{
				Vector3f intersection;
				int numIntersections = 0;
				var mostRecentlyGeneratedNodes = new List<Node<FractureCappingNodeData>>();
				var newNodes = new List<Node<FractureCappingNodeData>>();
				var newGraph = new Graph<FractureCappingNodeData>();
				// Intersect the polygon edges with this triangle
				for(int i = 0; i < 4; i++)
				{
					//We know 2 is max so we can nope out early if we can!
					if(numIntersections >= 2)
						break;
					// Each polygon edge is tested against the triangle; only status 1 counts as a
					// hit.
					int intersectionStatus = GeometryFuncs.LineSegmentTriangleIntersection(polygon[i], polygon[(i + 1) % 4], t.v[0].p, t.v[1].p, t.v[2].p, out intersection);
					if(intersectionStatus == 1)
					{
						// if we already have an intersection at that point, don't double-count.
						if(numIntersections != 1 || intersection != mostRecentlyGeneratedNodes[0].data.pos)
						{
							// A first hit always counts; a second counts only when its position
							// differs exactly from the first.
							numIntersections++;
							var node = newGraph.GenerateNode(new FractureCappingNodeData());
							node.data.genType = FractureCappingNodeData.GenType.GENERATED_BY_FACE_EDGE;
							node.data.generatingTriangle = t;
							node.data.pos = intersection;
							mostRecentlyGeneratedNodes.Add(node);
							// Only polygon-edge hits go into newNodes, so these and the corner
							// nodes are what the outline ordering below sorts.
							newNodes.Add(node);
							nodesForTriangle[t][numIntersections - 1] = node;
						}
					}
				}
				// Intersect the triangle edges with the polygon face
				for(int i = 0; i < 3; i++)
				{
					if(numIntersections >= 2)
						break;
					// Next each triangle edge is tested against the polygon face, until two hits
					// exist.
					if(GeometryFuncs.LineSegmentFaceTest(t.v[i].p, t.v[(i + 1) % 3].p, polyBounds, offset, out intersection))
						
					{
						// Here a second hit counts only when it lies at least 0.001 from the first
						// (squared distance 1e-6).
						if(numIntersections != 1 ||!(intersection.DistanceSq(mostRecentlyGeneratedNodes[0].data.pos) < 0.000001f))
						{
							numIntersections++;
							var node = newGraph.GenerateNode(new FractureCappingNodeData());
							node.data.genType = FractureCappingNodeData.GenType.GENERATED_BY_TRIANGLE_EDGE;
							node.data.generatingTriangle = t;
							node.data.v1 = t.v[i];
							node.data.v2 = t.v[(i + 1) % 3];
							node.data.pos = intersection;
							mostRecentlyGeneratedNodes.Add(node);
							nodesForTriangle[t][numIntersections - 1] = node;
						}
					}
				}
				// Triangles with zero or one hit produce no edge and are not split.
				if(numIntersections == 2)
				{
					// Build a graph edge connecting these two nodes
					var mostRecentlyGeneratedNodesArr = nodesForTriangle[t];
					var edge = new GraphEdge<FractureCappingNodeData>();
					var normal = t.Normal;
					// Orients the edge. With d = second point - first point, the pair is swapped
					// when (face normal x d)·offset < 0. Every stored edge from a to b then
					// satisfies (face normal x (b - a))·offset >= 0, which gives all edges one
					// sense relative to offset.
					normal = normal.CrossProduct(mostRecentlyGeneratedNodes[1].data.pos - mostRecentlyGeneratedNodes[0].data.pos);
					if(normal.Dot(offsetVec) < 0)
					{
						var tmp = mostRecentlyGeneratedNodesArr[0];
						mostRecentlyGeneratedNodesArr[0] = mostRecentlyGeneratedNodesArr[1];
						mostRecentlyGeneratedNodesArr[1] = tmp;
					}
					// Skip it if another face intersection already generated an identical graph edge.
					if(!graph.edges.Any(e => e.a.data.pos.DistanceSq(mostRecentlyGeneratedNodesArr[0].data.pos) < 0.00001 && e.b.data.pos.DistanceSq(mostRecentlyGeneratedNodesArr[1].data.pos) < 0.0001))
					{
						// A triangle whose edge nearly repeats an existing one in the same
						// direction is dropped whole: its nodes stay out of the graph and it is
						// not split.
						graph.nodes.AddRange(mostRecentlyGeneratedNodes);
						allNewNodes.AddRange(newNodes);
						goodTriangles.Add(t);
						edge.a = mostRecentlyGeneratedNodesArr[0];
						edge.b = mostRecentlyGeneratedNodesArr[1];
						// Each node holds one incoming and one outgoing edge, which is what lets
						// the loops be walked later.
						edge.a.data.outgoing = edge;
						edge.b.data.incoming = edge;
						graph.edges.Add(edge);
					}
				}
			}

			// At this point we have a bunch of graph edges, which are a bunch of closed loops. We need to find those loops and polygonize them,
			// but first, we must map them onto the polygon we used for our cut
			if(goodTriangles.Count == 0)
			{
				// When no triangle crossed and some corner lies outside the mesh, g is null, both
				// facet lists stay empty and the mesh is untouched. When every corner is inside,
				// the method goes on and caps the whole polygon with its four corners.
				if(polygonVertexInsideMesh.Any(p => !p))
				{
					g = null;
					return;
				}
			}

			// Loop over graph nodes to see if it has two distinct outgoing edges. If so, then we need to build a new graph
			// node to connect them together, so that we get a clean circuit later.
			foreach(var n1 in graph.nodes)
			{
				// Stitches chains from neighbouring triangles. Two distinct nodes within 0.001 of
				// each other are linked from the one that ends an edge to the one that starts an
				// edge. Every pair is checked in both orders, so the work grows with the square of
				// the node count.
				foreach(var n2 in graph.nodes)
				{
					if(n2 == n1)
						continue;
					if(n2.data.pos.DistanceSq(n1.data.pos) < 0.000001f)
					{
						// n1 and n2 are the same, but maybe they're different objects... (as in, didn't come from the same face/edge intersection?)
						Node<FractureCappingNodeData> nOut = null, nIn = null;
						// Only a node with an incoming but no outgoing edge may link to a node
						// without an incoming edge; either order of the pair qualifies.
						if(n1.data.incoming != null && n1.data.outgoing == null && n2.data.incoming == null)
						{
							nOut = n1;
							nIn = n2;
						}
						else if (n2.data.incoming != null && n2.data.outgoing == null && n1.data.incoming == null)
						{
							nOut = n2;
							nIn = n1;
						}
						if(nOut != null && nIn != null)
						{
							// Got one!
							var edge = new GraphEdge<FractureCappingNodeData>();
							edge.a = nOut;
							edge.b = nIn;
							edge.a.data.outgoing = edge;
							edge.b.data.incoming = edge;
							graph.edges.Add(edge);
						}
					}
				}
			}
			// Add nodes for the polygon's corners
			for(int i = 0; i < 4; i++)
			{
				// A corner that already matches a node position exactly gets no new node.
				bool foundMatch = false;
				foreach(var n in graph.nodes)
				{
					if(n.data.pos == polygon[i])
					{
						foundMatch = true;
						break;
					}
				}
				if(!foundMatch)
				{
					// Added to allNewNodes so that corners take part in the outline ordering.
					var node = new Node<FractureCappingNodeData>();
					node.data = new FractureCappingNodeData();
					node.data.genType = FractureCappingNodeData.GenType.CORNER;
					node.data.generatingTriangle = null;
					node.data.generatingCorner = i;
					node.data.pos = polygon[i];
					graph.nodes.Add(node);
					allNewNodes.Add(node);
				}
			}
			// Now sort the nodes by polar angle about the polygon's center
			var nodesWithAngles = new List<Pair<float, Node<FractureCappingNodeData>>>();
			// Angles are measured around polygon.Average().
			Vector3f cellCenter = polygon.Average();
			foreach(var node in allNewNodes)
			{
				var d = node.data.pos - cellCenter;
				float x = -1, y = -1;
				// Maps the offset from the reference point into a 2D frame whose x axis crossed
				// with its y axis gives offset. For offset (0,0,1), x is d.x and y is d.y; for
				// (1,0,0), x is -d.z and y is d.y. Angles therefore rise counterclockwise as seen
				// from the side offset points to. If offset matches none of the six cases, x and y
				// stay -1 and every node gets the same angle.
				if(offset.x == 1)
				{
					x = -d.z;
					y = d.y;
				}
				else if(offset.x == -1)
				{
					x = d.z;
					y = d.y;
				}
				else if(offset.y == 1)
				{
					x = d.x;
					y = -d.z;
				}
				else if(offset.y == -1)
				{
					x = d.x;
					y = d.z;
				}
				else if(offset.z == 1)
				{
					x = d.x;
					y = d.y;
				}
				else if(offset.z == -1)
				{
					x = -d.x;
					y = d.y;
				}
				float angle = (float)System.Math.Atan2(y, x);
				nodesWithAngles.Add(new Pair<float, Node<FractureCappingNodeData>>(angle, node));
			}
			// Sorted in ascending order, so walking the list moves counterclockwise around the
			// outline.
			nodesWithAngles.SortBy(kvp => kvp.a);
			using(var it = nodesWithAngles.GetEnumerator())
			{
				// Links each node lacking an outgoing edge to its successor in angle order, with
				// the last wrapping to the first. This runs the outline along the polygon between
				// crossing points and corners; with only the four corners it gives a four-node
				// loop.
				bool hasNext = it.MoveNext();
				while(hasNext)
				{
					var node1 = it.Current.b;
					hasNext = it.MoveNext();
					Node<FractureCappingNodeData> node2;
					if(!hasNext)
						node2 = nodesWithAngles.First().b;
					else
						node2 = it.Current.b;
					if(node1.data.outgoing == null)
					{
						var edge = new GraphEdge<FractureCappingNodeData>();
						edge.a = node1;
						edge.b = node2;
						edge.a.data.outgoing = edge;
						edge.b.data.incoming = edge;
						graph.edges.Add(edge);
					}
				}
			}
			// Sort the graph's nodes into loops of contiguous nodes; the loops will be on the 4-sided
			// polygon.
			// ////////////////////////////////////////////////////////////////////////////////////////
			int currentLoop = 1;
			bool foundNode;
			do
			{
				currentLoop++;
				Node<FractureCappingNodeData> root = null;
				foundNode = false;
				// The first unvisited node starts the next walk; when none is left, the search
				// ends.
				foreach(var n in graph.nodes)
				{
					if(n.data.touch < 0)
					{
						// Pick a new root.
						foundNode = true;
						root = n;
						break;
					}
				}
				if(!foundNode)
					break;
				
				// Now follow the loop around...
				while(root != null && root.data.touch < 0)
				{
					// Follows outgoing edges and marks with this pass's value until a dead end or
					// an already marked node.
					root.data.touch = currentLoop;
					if(root.data.outgoing != null)
						root = root.data.outgoing.b;
					else
						root = null;
				}
				// Stopping on a node with this pass's mark means the walk went round a cycle; a
				// dead end or an earlier pass's node records nothing. With A to B to C to A and D
				// to B, the walk from A marks A, B and C with 2, returns to A and records the
				// cycle under mark 3. The next pass marks D with 4, stops at B (mark 3) and
				// records nothing.
				if(root != null && root.data.touch == currentLoop)
				{
					// we ran into outselves, so we encountered a loop.
					var ONE_LOOP = new Graph<FractureCappingNodeData>();
					// A second mark separates the cycle from any tail that led into it, so only
					// cycle nodes are collected.
					currentLoop++;
					while(root.data.touch == currentLoop-1)
					{
						root.data.touch = currentLoop;
						ONE_LOOP.nodes.Add(root);
						ONE_LOOP.edges.Add(root.data.outgoing);
						root = root.data.outgoing.b;
					}
					
					loops.Add(ONE_LOOP);	
				}
			}
			while(true);
			var usableLoops = new List<Graph<FractureCappingNodeData>>();
			foreach(var loop in loops)
			{
				bool allCornerNodes = true;
				bool skipIt = false;
				foreach(var node in loop.nodes)
				{
					if(node.data.genType != FractureCappingNodeData.GenType.CORNER)
					{
						allCornerNodes = false;
						break;
					}
				}
				if (allCornerNodes)
				{
					// A loop made only of corner nodes is dropped when every corner lies outside
					// the mesh.
					skipIt = polygonVertexInsideMesh.All(p => !p);
				}
				if (!skipIt)
				{				
					// A fresh mark makes the walk stop after one full turn.
					currentLoop++;
					var usableLoop = new Graph<FractureCappingNodeData>();
					var root = loop.nodes.First();
					while (root.data.touch != currentLoop)
					{
						var next = root.data.outgoing.b;
						// A node is kept only when it is more than about 0.0316 (squared distance
						// 0.001) from the node before it in the loop, which drops near-duplicate
						// points. The list starts at the first node's successor and ends back at
						// the first node.
						if (next.data.pos.DistanceSq(root.data.pos) > 0.001f)
							usableLoop.nodes.Add(next);
						root.data.touch = currentLoop;
						root = next;
					}
					usableLoops.Add(usableLoop);
				}
			}
			// g is the whole graph, including nodes and edges that belong to no loop.
			g = graph;

			// Make the loop. Build the triangles proper.
			foreach(var usableLoop in usableLoops)
			{
				if (usableLoop.nodes.Count < 3)
					continue;
				var newVertsNeg = new List<Vertex>();
				var newVertsPos = new List<Vertex>();
				foreach(var node in usableLoop.nodes)
				{
					//Polygon the facet
					Vertex v = CreateVertex();
					v.p = node.data.pos;
					v.n = -offsetVec; // Treat this exactly like the opposite edge with a backwards normal
					newVertsNeg.Add(v);
					v = CreateVertex();
					v.p = node.data.pos;
					v.n = offsetVec;
					newVertsPos.Add(v);

				}
				// Fans from the first point with triangles (0, i, i+1) for i from 1 to n - 2. A
				// five-point loop gives three triangles per side, six in all, and adds ten
				// vertices.
				Vertex globalVertNeg = newVertsNeg[0];
				Vertex globalVertPos = newVertsPos[0];
				for (int i = 1; i < usableLoop.nodes.Count - 1; i++)
				{
					// Negative-normal side first (so we don't need to flip everything around)
					Vertex v1 = newVertsNeg[i];
					Vertex v2 = newVertsNeg[i + 1];
					Vertex v1Pos = newVertsPos[i];
					Vertex v2Pos = newVertsPos[i + 1];

					// Generate a new capping triangle
					Triangle t = cappingPolygonsSubmesh.CreateTriangle(globalVertNeg, v1, v2);
					positiveCappingFacets.Add(t);

					// Generate a new capping triangle (edge 1, -> edge 2)
					t = cappingPolygonsSubmesh.CreateTriangle(globalVertPos, v2Pos, v1Pos);
					negativeCappingFacets.Add(t);
				}
			}
			// Now we have a bunch of capping polygons, and a bunch of cuts along the polygon.

			// Build triangles				
			foreach(var p in goodTriangles)
			{
				// Splits each accepted triangle at the plane into three triangles in its own
				// submesh, then removes it.
				int vertexOnNonSplitSide1 = 0, vertexOnNonSplitSide2 = 0, vertexOnSplitSide = 0;
				// Find the split side of the triangle
				int i;
				for(i = 0; i < 3; i++)
				{
					var n = plane.OnSide(p.v[i].p);
					var n2 = plane.OnSide(p.v[(i + 1) % 3].p);
					// An edge whose ends lie on the same side, or with either end on the plane, is
					// taken as the uncut pair, and the opposite corner is the one cut off. If no
					// edge qualifies, the defaults 0, 1, 2 stay.
					if (n == n2 || n == Planef.Side.OnPlane || n2 == Planef.Side.OnPlane)
					{
						// if either vert was on the plane, it's on the non-split side by default (and exclusively).
						vertexOnNonSplitSide1 = i;
						vertexOnNonSplitSide2 = (i + 1) % 3;
						vertexOnSplitSide = (i + 2) % 3;
						break;
					}
				}
				var vert1 = p.v[vertexOnNonSplitSide1];
				var vert2 = p.v[vertexOnNonSplitSide2];
				var vert3 = p.v[vertexOnSplitSide];

				// Calculate the intersections of each line starting at vert1/vert2 and ending on vert3
				Vector3f int1, int2;
				// Crossing points of the lines from vert1 and vert2 toward vert3 with the cut
				// plane.
				GeometryFuncs.PlaneLineIntersection(plane.Origin, plane.n, vert1.p, vert3.p - vert1.p, out int1);
				GeometryFuncs.PlaneLineIntersection(plane.Origin, plane.n, vert2.p, vert3.p - vert2.p, out int2);
				// Each split triangle adds its own two vertices, so neighbours cut along a shared
				// edge get separate vertices there.
				var newVert1 = CreateVertex(int1);
				var newVert2 = CreateVertex(int2);
				// Fraction of the way from the uncut corner to vert3. If vert3 is 4 units away and
				// the crossing 1 unit away, it is 0.25, and the new normal is 0.75 of vert1's
				// normal plus 0.25 of vert3's, renormalised. Texture coordinates use the same
				// weights.
				float proportion1 = (int1 - vert1.p).Length() / (vert3.p - vert1.p).Length();
				float proportion2 = (int2 - vert2.p).Length() / (vert3.p - vert2.p).Length();
				newVert1.n = (vert1.n * (1 - proportion1) + vert3.n * proportion1).NormalizedCopy();
				newVert2.n = (vert2.n * (1 - proportion2) + vert3.n * proportion2).NormalizedCopy();
				newVert1.textureCoordinates = vert1.textureCoordinates * (1 - proportion1) + vert3.textureCoordinates * proportion1;
				newVert2.textureCoordinates = vert2.textureCoordinates * (1 - proportion2) + vert3.textureCoordinates * proportion2;

				// Build the triangles (3 per original split triangle)
				var newTriangles = new List<Vertex[]>();
				// The tip (newVert1, vert3, newVert2) lies on vert3's side; the other two
				// triangles fill the quad vert1, newVert1, newVert2, vert2.
				newTriangles.Add(new Vertex[]{newVert1, vert3, newVert2});
				newTriangles.Add(new Vertex[]{vert1, newVert1, vert2});
				newTriangles.Add(new Vertex[]{vert2, newVert1, newVert2});
				foreach(var newTri in newTriangles)
				{
					Vector3f tmpSideA = newTri[1].p - newTri[0].p;
					Vector3f cross = tmpSideA.CrossProduct(newTri[2].p - newTri[0].p);
					// Each piece is wound so that its cross product points along the original face
					// normal.
					if(cross.Dot(p.Normal) > 0.0f)
						p.submesh.CreateTriangle(newTri[0], newTri[1], newTri[2]);
					else
						p.submesh.CreateTriangle(newTri[0], newTri[2], newTri[1]);
				}
				// RemoveTriangle renumbers the triangles that remain, so later entries of
				// goodTriangles in the same submesh still carry correct indices.
				p.submesh.RemoveTriangle(p);
			}
		}

		/// <summary>
		/// Uses the same triangle selection and three-way split as
		/// IntersectMeshWithPlanarFourSidedPolygon, but builds no graph edges or capping triangles.
		/// Every candidate with two distinct hits is split, since no duplicate-edge check is made.
		/// The uncut pair is chosen by equal plane sides alone.
		/// </summary>
		public void IntersectMeshWithPlanarFourSidedPolygonWithoutGeneratingCappingSurfaces(Submesh cappingPolygonsSubmesh,
			List<Triangle> potentiallyIntersectingTriangles, Vector3f[] polygon, bool[] polygonVertexInsideMesh, Point3 offset)
		{
			Planef plane = Planef.FromThreePoints(polygon[0], polygon[1], polygon[2]);
			BoundingBox3f polyBounds = new BoundingBox3f();
			foreach(Vector3f p in polygon)
				polyBounds.AddPoint(p);
			// Intersect each triangle with the normal line (roughly) and build a node for each intersection, storing
			// which triangle produced it.
			var theseTriangles = potentiallyIntersectingTriangles.Where(t => !plane.AllOnOneSide(t.v.Select(v => v.p)));
			var goodTriangles = new List<Triangle>();
			foreach(Triangle t in theseTriangles)
			{
				Vector3f intersection;
				int numIntersections = 0;
				var mostRecentlyGeneratedNodes = new List<Node<FractureCappingNodeData>>();
				var allNewNodes = new List<Node<FractureCappingNodeData>>();
				var newGraph = new Graph<FractureCappingNodeData>();
				// Intersect the polygon edges with this triangle
				for(int i = 0; i < 4; i++)
				{
					//We know 2 is max so we can nope out early if we can!
					if(numIntersections >= 2)
						break;
					int intersectionStatus = GeometryFuncs.LineSegmentTriangleIntersection(polygon[i], polygon[(i + 1) % 4], t.v[0].p, t.v[1].p, t.v[2].p, out intersection);
					if(intersectionStatus == 1)
					{
						// if we already have an intersection at that point, don't double-count.
						if(numIntersections != 1 || intersection.DistinctFrom(mostRecentlyGeneratedNodes[0].data.pos))
						{
							// A first hit always counts; a second counts only when DistinctFrom
							// reports it differs from the first.
							numIntersections++;
							var node = newGraph.GenerateNode(new FractureCappingNodeData());
							node.data.genType = FractureCappingNodeData.GenType.GENERATED_BY_FACE_EDGE;
							node.data.generatingTriangle = t;
							node.data.pos = intersection;
							mostRecentlyGeneratedNodes.Add(node);
							allNewNodes.Add(node);
						}
					}
				}
				// Intersect the triangle edges with the polygon face
				for(int i = 0; i < 3; i++)
				{
					if(numIntersections >= 2)
						break;
					if(GeometryFuncs.LineSegmentFaceTest(t.v[i].p, t.v[(i + 1) % 3].p, polyBounds, offset, out intersection))
						
					{
						if(numIntersections != 1 ||!(intersection.DistanceSq(mostRecentlyGeneratedNodes[0].data.pos) < 0.000001))
						{
							numIntersections++;
							var node = newGraph.GenerateNode(new FractureCappingNodeData());
							node.data.genType = FractureCappingNodeData.GenType.GENERATED_BY_TRIANGLE_EDGE;
							node.data.generatingTriangle = t;
							node.data.v1 = t.v[i];
							node.data.v2 = t.v[(i + 1) % 3];
							node.data.pos = intersection;
							mostRecentlyGeneratedNodes.Add(node);
						}
					}
				}
				// Two hits mark the triangle for splitting; the nodes serve only for counting and
				// comparison.
				if(numIntersections == 2)
				{
					goodTriangles.Add(t);
				}
			}

			if(goodTriangles.Count == 0)
			{
				if(polygonVertexInsideMesh.Any(p => !p))
				{
					return;
				}
			}

			// Build triangles				
			foreach(var p in goodTriangles)
			{
				int vertexOnNonSplitSide1 = 0, vertexOnNonSplitSide2 = 0, vertexOnSplitSide = 0;
				// Find the split side of the triangle
				int i;
				for(i = 0; i < 3; i++)
				{
					// If no edge has both ends on one side, the defaults 0, 1, 2 stay.
					if(plane.OnSide(p.v[i].p) == plane.OnSide(p.v[(i + 1) % 3].p))
					{
						vertexOnNonSplitSide1 = i;
						vertexOnNonSplitSide2 = (i + 1) % 3;
						vertexOnSplitSide = (i + 2) % 3;
						break;
					}
				}
				var vert1 = p.v[vertexOnNonSplitSide1];
				var vert2 = p.v[vertexOnNonSplitSide2];
				var vert3 = p.v[vertexOnSplitSide];

				// Calculate the intersections of each line starting at vert1/vert2 and ending on vert3
				Vector3f int1, int2;
				GeometryFuncs.PlaneLineIntersection(plane.Origin, plane.n, vert1.p, vert3.p - vert1.p, out int1);
				GeometryFuncs.PlaneLineIntersection(plane.Origin, plane.n, vert2.p, vert3.p - vert2.p, out int2);
				var newVert1 = CreateVertex(int1);
				var newVert2 = CreateVertex(int2);
				float proportion1 = (int1 - vert1.p).Length() / (vert3.p - vert1.p).Length();
				float proportion2 = (int2 - vert2.p).Length() / (vert3.p - vert2.p).Length();
				newVert1.n = (vert1.n * (1 - proportion1) + vert3.n * proportion1).NormalizedCopy();
				newVert2.n = (vert2.n * (1 - proportion2) + vert3.n * proportion2).NormalizedCopy();
				newVert1.textureCoordinates = vert1.textureCoordinates * (1 - proportion1) + vert3.textureCoordinates * proportion1;
				newVert2.textureCoordinates = vert2.textureCoordinates * (1 - proportion2) + vert3.textureCoordinates * proportion2;

				// Build the triangles (3 per original split triangle)
				var newTriangles = new List<Vertex[]>();
				newTriangles.Add(new Vertex[]{newVert1, vert3, newVert2});
				newTriangles.Add(new Vertex[]{vert1, newVert1, vert2});
				newTriangles.Add(new Vertex[]{vert2, newVert1, newVert2});
				foreach(var newTri in newTriangles)
				{
					Vector3f tmpSideA = newTri[1].p - newTri[0].p;
					Vector3f cross = tmpSideA.CrossProduct(newTri[2].p - newTri[0].p);
					if(cross.Dot(p.Normal) > 0.0f)
						p.submesh.CreateTriangle(newTri[0], newTri[1], newTri[2]);
					else
						p.submesh.CreateTriangle(newTri[0], newTri[2], newTri[1]);
				}
				p.submesh.RemoveTriangle(p);
			}
		}	

		/// <summary>
		/// Per-node data for the capping graph: at most one incoming and one outgoing edge, the
		/// source of the node, its position and a visit mark.
		/// </summary>
		public class FractureCappingNodeData
		{
			public enum GenType { GENERATED_BY_TRIANGLE_EDGE, GENERATED_BY_FACE_EDGE, CORNER }
			public GraphEdge<FractureCappingNodeData> incoming = null;
			public GraphEdge<FractureCappingNodeData> outgoing = null;
			public Triangle generatingTriangle = null;
			public int generatingCorner = -1;
			public GenType genType;
			/// <summary>
			/// Ends of the triangle edge that produced a GENERATED_BY_TRIANGLE_EDGE node.
			/// </summary>
			public Vertex v1, v2;
			public Vector3f pos;
			/// <summary>
			/// -1 means not yet reached by the loop walk; each walk stores its pass number here.
			/// </summary>
			public int touch = -1;
			public Vertex assignedVertex;
			public override string ToString()
			{
				return pos.ToString();
			}
		}

		/// <summary>
		/// Surface properties read from MTL files; all colours default to black.
		/// </summary>
		public class Material
		{
			public bool Transparent{get { return diffuse.A < 0.999;}}
			public string textureFilename = "";
			public TextureInfo texture = null;
			public MyColor ambient = MyColor.Black;
			public MyColor diffuse = MyColor.Black;
			public MyColor specular = MyColor.Black;
			public MyColor emissive = MyColor.Black;
			public double shininess = 0;
			public string name = "";
			public double textureScale = 1;

			public Material()
			{
			}

			/// <summary>
			/// Assigns every field from r except name, which gets " Copy" appended.
			/// </summary>
			public Material(Material r)
			{
				textureFilename = r.textureFilename;
				texture = r.texture;
				ambient = r.ambient;
				diffuse = r.diffuse;
				specular = r.specular;
				emissive = r.emissive;
				shininess = r.shininess;
				name = r.name + " Copy";
				textureScale = r.textureScale;
			}

			/// <summary>
			/// Compares only the diffuse colour, texture file name and texture scale, so materials
			/// that differ only in ambient, specular, emissive or shininess count as identical.
			/// </summary>
			public bool Identical(Material r)
			{
				return (diffuse == r.diffuse)&&(textureFilename == r.textureFilename)&&(textureScale == r.textureScale);
			}
		}

    }
}
