using System;
using System.Collections.Generic;

namespace MelsaTor
{
    /// <summary>
    /// Voxels reachable through the lattice are the same objects as those in voxels. A null cell is
    /// empty space. FilledVoxel appears in the lattice only while a flood fill is running.
    /// </summary>
    public class Voxelization
    {
        /// <summary>
        /// A hackish way of keeping track of voxels that we have to add to fill in holes (and we want to mark explicitly as being there)
        /// </summary>
        protected static Voxelization.Voxel FilledVoxel = new Voxel();

        /// <summary>
        /// A voxel is a subset of space that intersects with a mesh in some way
        /// </summary>
        public class Voxel
        {
            public Voxelization voxelization;
            public Point3 index;
            /// <summary>
            /// Built fresh on each call: min = spacing * index + vertexOffset, max = min + spacing.
            /// For example, spacing 0.5, offset (0,0,0) and index (2,0,1) give min (1,0,0.5) and
            /// max (1.5,0.5,1). This needs voxelization to be set, which AddVoxel does.
            /// </summary>
            public BoundingBox3f BoundingBox { get {
                return new BoundingBox3f(voxelization.spacing * index.Vector3f + voxelization.vertexOffset,
                                    voxelization.spacing * index.Vector3f + voxelization.vertexOffset + voxelization.spacing);
            } }
            public List<TriMesh.Triangle> intersectingTriangles  = new List<MelsaTor.TriMesh.Triangle>();

            /// <summary>
            /// Outside this assembly, voxels can only be created through AddVoxel, which links them
            /// to their lattice cell.
            /// </summary>
            internal Voxel() { }
        }

        /// <summary>
        /// The size of each voxel
        /// </summary>
        public Vector3f spacing;

        /// <summary>
        /// How many voxels there are in each dimension
        /// </summary>
        public Point3 resolution;

        /// <summary>
        /// Each voxel, in the order they were created (also found in lattice)
        /// </summary>
        public List<Voxel> voxels = new List<Voxel>();

        /// <summary>
        /// We're keeping track of voxels in 3D
        /// </summary>
        public Voxel[,,] lattice;

        /// <summary>
        /// The offset of this voxelization from one constructed by another. This allows the voxelization to be the same size,
        /// in terms of how many voxels are actually allocated.
        /// Note that this is *only* meant to be used when we are constructing such a voxelization
        /// </summary>
        public Vector3f vertexOffset = Vector3f.ZERO;

        /// <summary>
        /// Makes an empty voxelization
        /// </summary>
        public Voxelization() { }

        /// <summary>
        /// Makes a voxelization that has the components and volumes as the mesh
        /// </summary>
        public Voxelization(Voxelization r, TriMesh newMesh)
        {
            spacing = r.spacing;
            resolution = r.resolution;
            vertexOffset = r.vertexOffset;
            // Only the layout and the voxel positions are copied. The triangle lists below are
            // rebuilt to point into newMesh.
            lattice = new Voxel[resolution.x, resolution.y, resolution.z];

            Voxel newVx;
            foreach (Voxel vx in r.voxels)
            {
                // Hole-fill voxels have no triangles, so they are copied as bare positions.
                newVx = AddVoxel(vx.index);
                foreach (TriMesh.Triangle tri in vx.intersectingTriangles)
                {
                    // Triangles are found by submesh index and triangle index. newMesh must have
                    // the same submesh and triangle layout as the mesh r was built from, or these
                    // lookups go out of range.
                    TriMesh.Submesh subm = newMesh.submeshes[tri.submesh.index];
                    newVx.intersectingTriangles.Add(subm.triangles[tri.index]);
                }
            }
        }

        /// <summary>
        /// Floors the point into cell coordinates and clamps only the upper end. Points below
        /// vertexOffset give negative indices. With offset 0, spacing 0.5 and resolution 4, the
        /// point (1.2, 0.9, 3.0) maps to (2, 1, 6), which is clamped to (2, 1, 3).
        /// </summary>
        public Point3 MeshSpaceToLatticeIndex(Vector3f pt)
        {
            Vector3f fPt = (pt - vertexOffset) / spacing;
            Point3 index = new Point3((int)Math.Floor(fPt.x), (int)Math.Floor(fPt.y), (int)Math.Floor(fPt.z));

            // The padded box.max maps to exactly resolution, one past the last cell, so this clamp
            // keeps it inside.
            if (index.x >= resolution.x) 
                index.x = resolution.x-1;
            if (index.y >= resolution.y) 
                index.y = resolution.y-1;
            if (index.z >= resolution.z) 
                index.z = resolution.z-1;

            return index;
        }

        /// <summary>
        /// The lattice must already be allocated and the index in bounds. This overwrites the cell,
        /// so callers only add where the cell is null or holds FilledVoxel.
        /// </summary>
        public Voxel AddVoxel(Point3 index)
        {
            Voxel voxel = new Voxel();
            voxel.voxelization = this;
            voxel.index = index;
            lattice[index.x, index.y, index.z] = voxel;
            voxels.Add(voxel);
            return voxel;
        }

        /// <summary>
        /// Voxelizes a mesh by dicing TriMesh space into different voxels, and then testing for triangle-box intersections
        /// </summary>
        public static Voxelization FromMesh(TriMesh originalMesh, Point3 resolution, bool fillHoles)
        {
            Voxelization volume = new Voxelization();
            volume.resolution = resolution;

            BoundingBox3f box = originalMesh.CalculateBoundingBox();

            //Pad the bounding box a tad to prevent the pathological case where the mesh is perfectly
            //aligned with lattice INDEXes (like, all the XYZ's are aligned on an X/Y/Z boundary). This
            //causes an off-by-one thingy, where it thinks voxelbox X index 4 covers meshIndex .5 to 1.0, not 1.0 to 1.5
            box.min -= new Vector3f(0.000080f, 0.000070f, 0.000060f);
            // The padding also keeps every side above zero, so spacing is nonzero even for a mesh
            // that is flat along an axis.
            box.max += new Vector3f(0.000050f, 0.000040f, 0.000030f);

            // Cell (0,0,0) starts at the padded minimum corner.
            volume.vertexOffset = box.min;

                
            TriMesh mesh = originalMesh;

            // For example, sides (10, 5, 2) with resolution (20, 10, 4) give a spacing of 0.5 on
            // every axis.
            volume.spacing = box.Side / resolution.Vector3f;
            volume.lattice = new Voxel[resolution.x, resolution.y, resolution.z];

            // Every cell gets a voxel first so the triangle pass below can index the lattice
            // without null checks. Empty cells are removed afterwards.
            for (int it = 0; it < resolution.x; it++)
            {
                for (int it2 = 0; it2 < resolution.y; it2++)
                {
                    for (int it3 = 0; it3 < resolution.z; it3++)
                    {
                        volume.AddVoxel(new Point3(it, it2, it3));
                    }
                }
            }

            Timing.StartTimer("Voxelizing -- Computing intersecting faces");
            //Dumb, but slow search to find which cubes contain faces
            foreach (TriMesh.Submesh submesh in mesh.submeshes)
            {
                foreach (TriMesh.Triangle face in submesh.triangles)
                {
                    //Which cubes do we have to look at?
                    BoundingBox3f faceBBox = new BoundingBox3f();
                    faceBBox.AddPoint(face.v[0].p);
                    faceBBox.AddPoint(face.v[1].p);
                    faceBBox.AddPoint(face.v[2].p);
                    
                    // The triangle's bounds lie inside the padded box, so these indices are never
                    // negative. This only narrows the candidate cells; the exact test follows.
                    Point3 xyzStart = volume.MeshSpaceToLatticeIndex(faceBBox.min);
                    Point3 xyzEnd = volume.MeshSpaceToLatticeIndex(faceBBox.max);

                    for (int it = xyzStart.x; it <= xyzEnd.x; it++)
                    {
                        for (int it2 = xyzStart.y; it2 <= xyzEnd.y; it2++)
                        {
                            for (int it3 = xyzStart.z; it3 <= xyzEnd.z; it3++)
                            {
                                Voxel voxel = volume.lattice[it, it2, it3];

                                if (face.IntersectsBox(voxel.BoundingBox))
                                {
                                    voxel.intersectingTriangles.Add(face);
                                }

                            }
                        }
                    }

                }
            }

            Timing.StopTimer("Voxelizing -- Computing intersecting faces");
            
            //Garbage collect non inhabited lattice volumes
            {
                for (int it = 0; it < resolution.x; it++)
                {
                    for (int it2 = 0; it2 < resolution.y; it2++)
                    {
                        for (int it3 = 0; it3 < resolution.z; it3++)
                        {
                            // After this pass, null means no triangle touches the cell. The hole
                            // search relies on that.
                            if (volume.lattice[it, it2, it3].intersectingTriangles.Count == 0)
                            {
                                volume.voxels.Remove(volume.lattice[it, it2, it3]);
                                volume.lattice[it, it2, it3] = null;
                            }
                        }
                    }
                }
            }

            // This must run after the empty cells are nulled, since the flood fill treats null as
            // air.
            if (fillHoles)
            {
                Timing.StartTimer("Voxelizing -- Filling holes");
                //Go through an determine any holes ("air pockets") that exist
                List<Point3> holes = volume.FindHoles();
                volume.FillInHoles(holes);
                Timing.StopTimer("Voxelizing -- Filling holes");
            }

            return volume;
        }

        /// <summary>
        /// Voxelizes a mesh by dicing TriMesh space into different voxels, and then testing for triangle-box intersections
        /// </summary>
        public static Voxelization FromMeshWithTriangleVoxelLists(TriMesh originalMesh, Point3 resolution, bool fillHoles, out List<Pair<TriMesh.Triangle, List<Voxel>>> triangleVoxels)
        {
            // One entry is made per triangle, in submesh order, even when its voxel list is empty.
            // Every voxel listed holds at least that triangle, so the removal pass never drops it.
            triangleVoxels = new List<Pair<TriMesh.Triangle, List<Voxel>>>();
            Voxelization volume = new Voxelization();
            volume.resolution = resolution;

            BoundingBox3f box = originalMesh.CalculateBoundingBox();

            //Pad the bounding box a tad to prevent the pathological case where the mesh is perfectly
            //aligned with lattice INDEXes (like, all the XYZ's are aligned on an X/Y/Z boundary). This
            //causes an off-by-one thingy, where it thinks voxelbox X index 4 covers meshIndex .5 to 1.0, not 1.0 to 1.5
            box.min -= new Vector3f(0.000080f, 0.000070f, 0.000060f);
            box.max += new Vector3f(0.000050f, 0.000040f, 0.000030f);

            volume.vertexOffset = box.min;

                
            TriMesh mesh = originalMesh;

            volume.spacing = box.Side / resolution.Vector3f;
            volume.lattice = new Voxel[resolution.x, resolution.y, resolution.z];

            for (int it = 0; it < resolution.x; it++)
            {
                for (int it2 = 0; it2 < resolution.y; it2++)
                {
                    for (int it3 = 0; it3 < resolution.z; it3++)
                    {
                        volume.AddVoxel(new Point3(it, it2, it3));
                    }
                }
            }

            Timing.StartTimer("Voxelizing -- Computing intersecting faces");
            //Dumb, but slow search to find which cubes contain faces
            foreach (TriMesh.Submesh submesh in mesh.submeshes)
            {
                foreach (TriMesh.Triangle face in submesh.triangles)
                {
                    //Which cubes do we have to look at?
                    BoundingBox3f faceBBox = new BoundingBox3f();
                    faceBBox.AddPoint(face.v[0].p);
                    faceBBox.AddPoint(face.v[1].p);
                    faceBBox.AddPoint(face.v[2].p);
                    
                    Point3 xyzStart = volume.MeshSpaceToLatticeIndex(faceBBox.min);
                    Point3 xyzEnd = volume.MeshSpaceToLatticeIndex(faceBBox.max);

                    List<Voxel> curTriangleVoxels = new List<Voxel>();
                    for (int it = xyzStart.x; it <= xyzEnd.x; it++)
                    {
                        for (int it2 = xyzStart.y; it2 <= xyzEnd.y; it2++)
                        {
                            for (int it3 = xyzStart.z; it3 <= xyzEnd.z; it3++)
                            {
                                Voxel voxel = volume.lattice[it, it2, it3];

                                if (face.IntersectsBox(voxel.BoundingBox))
                                {
                                    voxel.intersectingTriangles.Add(face);
                                    curTriangleVoxels.Add(voxel);
                                }

                            }
                        }
                    }

                    triangleVoxels.Add(new Pair<TriMesh.Triangle, List<Voxel>>(face, curTriangleVoxels));
                }
            }

            Timing.StopTimer("Voxelizing -- Computing intersecting faces");
            
            //Garbage collect non inhabited lattice volumes
            {
                for (int it = 0; it < resolution.x; it++)
                {
                    for (int it2 = 0; it2 < resolution.y; it2++)
                    {
                        for (int it3 = 0; it3 < resolution.z; it3++)
                        {
                            if (volume.lattice[it, it2, it3].intersectingTriangles.Count == 0)
                            {
                                volume.voxels.Remove(volume.lattice[it, it2, it3]);
                                volume.lattice[it, it2, it3] = null;
                            }
                        }
                    }
                }
            }

            if (fillHoles)
            {
                Timing.StartTimer("Voxelizing -- Filling holes");
                //Go through an determine any holes ("air pockets") that exist
                List<Point3> holes = volume.FindHoles();
                volume.FillInHoles(holes);
                Timing.StopTimer("Voxelizing -- Filling holes");
            }

            return volume;
        }

        /// <summary>
        /// There is no bounds check. Returns null for empty cells.
        /// </summary>
        public Voxel GetVoxel(Point3 index)
        {
            return lattice[index.x, index.y, index.z];
        }

        /// <summary>
        /// Emits each cube face whose neighbour across it is outside the lattice or empty, so faces
        /// shared by two voxels are dropped. Every triangle gets its own three vertices with a flat
        /// normal.
        /// </summary>
        public TriMesh CreateMesh()
        {
            TriMesh mesh = new TriMesh(TriMesh.VertexTypeEnum.WithColor);
            TriMesh.Submesh submesh = mesh.CreateSubmesh();

            List<TriMesh.Vertex> verts = new List<TriMesh.Vertex>();
            foreach (Voxel box in voxels)
            {
                foreach (Vector3f[] tri in box.BoundingBox.Triangles)
                {
                    TriMesh.Triangle mTri = new TriMesh.Triangle();
                    mTri.v[0] = mesh.CreateVertex(tri[0]);
                    mTri.v[1] = mesh.CreateVertex(tri[1]);
                    mTri.v[2] = mesh.CreateVertex(tri[2]);

                    Vector3f normal = mTri.Normal;
                    mTri.v[0].n = mTri.v[1].n = mTri.v[2].n = normal;

                    Point3 adjecentBox = box.index;
                    // A cube face normal has a single nonzero axis, so this steps to the neighbour
                    // across that face. For example, normal (0,0,-1) at index (2,3,4) gives
                    // (2,3,3).
                    for (int ii = 0; ii < 3; ii++)
                    {
                        if (normal[ii] > 0.01)
                        {
                            adjecentBox[ii] += 1;
                        }
                        else if (normal[ii] < 0)
                        {
                            adjecentBox[ii] -= 1;
                        }
                    }

                    // InBounds is tested first so GetVoxel is never called with an index outside
                    // the lattice.
                    if(!InBounds(adjecentBox) || GetVoxel(adjecentBox) == null )
                    {
                        submesh.triangles.Add(mTri);

                        verts.Add(mTri.v[0]);
                        verts.Add(mTri.v[1]);
                        verts.Add(mTri.v[2]);
                    }
                }
            }

            // Only vertices of kept triangles go into the mesh; vertices created for dropped faces
            // are left out. Indices are set after the list is assigned.
            mesh.vertices = verts;
            mesh.SetVertexIndices();

            return mesh;
        }

        /// <summary>
        /// Whether this index is in bounds of the lattice
        /// </summary>
        public bool InBounds(Point3 index)
        {
            return index.x >= 0 && index.x < this.resolution.x &&
                    index.y >= 0 && index.y < this.resolution.y &&
                    index.z >= 0 && index.z < this.resolution.z;
        }

        /// <summary>
        /// Floodfills a hole, starting at index (x, y, z). Either returns true if it reaches the edge of the box,
        /// or returns false if its totally contained by all filled voxels
        /// </summary>
        public bool FloodfillFromSeed(int x, int y, int z)
        {
            if(lattice[x, y, z] != null)
                return false;

            Queue<Point3> queue = new Queue<Point3>();
            queue.Enqueue(new Point3(x, y, z));
            // Marking before enqueuing means each cell is queued at most once.
            lattice[x, y, z] = FilledVoxel;

            bool reachedBoundary = false;

            while(queue.Count > 0)
            {
                Point3 next = queue.Dequeue();
                for(int dir = 0; dir < 3; dir++)
                {
                    for (int delta = -1; delta <= 1; delta += 2)
                    {
                        Point3 offset = Point3.ZERO;
                        offset[dir] = delta;

                        Point3 neighbour = next + offset;
                        if (InBounds(neighbour))
                        {
                            //If we can color it, add it to the queue of stuff to process
                            if (lattice[neighbour.x, neighbour.y, neighbour.z] == null)
                            {
                                lattice[neighbour.x, neighbour.y, neighbour.z] = FilledVoxel;
                                queue.Enqueue(neighbour);
                            }
                        }
                        else
                        {
                            // The fill does not stop here. The whole region must be marked so the
                            // scan in FindHoles skips the rest of it.
                            reachedBoundary = true;
                        }
                    }
                }
            }

            return reachedBoundary;
        }

        /// <summary>
        /// Returns one seed per enclosed air region. The lattice must hold no FilledVoxel on entry.
        /// The first null cell of each region seeds it, and the region's remaining cells are
        /// already marked when the scan reaches them.
        /// </summary>
        public List<Point3> FindHoles()
        {
            //Go through each air voxel (that isn't in the current set of air voxels)
            //Then color that mix of adjecent voxels

            int x, y, z;
            List<Point3> holes = new List<Point3>();

            for (x = 0; x < resolution.x; x++)
            {
                for (y = 0; y < resolution.y; y++)
                {
                    for (z = 0; z < resolution.z; z++)
                    {
                        //An empty voxel -- colors it and everything connected to it
                        if (lattice[x, y, z] == null)
                        {
                            bool reachedBoundary = FloodfillFromSeed(x, y, z);

                            if (!reachedBoundary)
                            {
                                holes.Add(new Point3(x, y, z));
                            }
                        }
                    }
                }
            }

            //Convert those back into empty
            for (x = 0; x < resolution.x; x++)
            {
                for (y = 0; y < resolution.y; y++)
                {
                    for (z = 0; z < resolution.z; z++)
                    {
                        if (lattice[x, y, z] == FilledVoxel)
                        {
                            lattice[x, y, z] = null;
                        }
                    }
                }
            }

            return holes;
        }

        /// <summary>
        /// Re-floods each enclosed region from its seed, then turns each marked cell into a real
        /// voxel with no intersecting triangles.
        /// </summary>
        private void FillInHoles(List<Point3> holes)
        {
            for (int k = 0; k < holes.Count; k++)
            {
                Point3 index = holes[k];
                FloodfillFromSeed(index.x, index.y, index.z);
            }

            //Add the voxels
            for (int x = 0; x < resolution.x; x++)
            {
                for (int y = 0; y < resolution.y; y++)
                {
                    for (int z = 0; z < resolution.z; z++)
                    {
                        if (lattice[x, y, z] == FilledVoxel)
                        {
                            AddVoxel(new Point3(x, y, z));
                        }
                    }
                }
            }
        }
    }
}
