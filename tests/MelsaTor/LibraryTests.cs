/*
 * xUnit tests for the MelsaTor library. They cover loading an OBJ cube with materials, voxelizing
 * it, copying a voxelization, rebuilding a surface from voxels and cutting the cube with a quad.
 * Smaller checks cover plane math, quadratic roots, list helpers, reflective cloning and named
 * timers. Most tests start from LoadCube, which reads a fresh mesh on every call, so tests that
 * cut it or remove submeshes never disturb each other. Logging.Messages and Timing.timers are read
 * through static members, and one test changes the thread culture and restores it in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using MelsaTor;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Resolved against the assembly's base directory rather than the working directory, so the
        /// data file beside the test binary is found however the runner is started.
        /// </summary>
        static readonly string CubePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "cube.obj");

        /// <summary>
        /// The example's unit cube: grey sides (submesh 0, ten triangles) and a textured top
        /// (submesh 1, two triangles).
        /// </summary>
        static TriMesh LoadCube() { return TriMesh.LoadObj(CubePath, new Vector3f(1, 1, 1)); }

        /// <summary>
        /// Flattens submeshes in submesh order, so sides come before the top.
        /// </summary>
        static IEnumerable<TriMesh.Triangle> AllTriangles(TriMesh mesh) { return mesh.submeshes.SelectMany(s => s.triangles); }

        [Fact]
        public void LoadObjReadsMaterialsAndRewindsTrianglesAndReportsMissingFile()
        {
            TriMesh mesh = LoadCube();
            Assert.Equal(new[] { 10, 2 }, mesh.submeshes.Select(s => s.triangles.Count));
            // 6 faces × 4 corners = 24: the cube's 8 corners are not shared across faces, whose
            // normals differ.
            Assert.Equal(24, mesh.vertices.Count); // one vertex per distinct position, normal and uv
            TriMesh.Material grey = mesh.submeshes[0].material, top = mesh.submeshes[1].material;
            Assert.True(grey.diffuse == new MyColor(0.5, 0.5, 0.5, 1) && grey.ambient == new MyColor(0.1, 0.1, 0.1, 1));
            Assert.Equal(10, grey.shininess);
            Assert.Null(grey.texture);
            Assert.Equal("cube.png", top.textureFilename);
            // The material's texture is actually loaded from the named file; its bitmap is 2
            // pixels wide.
            Assert.Equal(2, top.texture.bitmap.Width);
            // The top and front faces are written clockwise in the file; every face ends up wound
            // so its normal agrees with its vertex normals.
            foreach (TriMesh.Triangle t in AllTriangles(mesh))
                Assert.True(t.Normal.Dot(t.v[0].n) > 0.99f);

            string missing = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "no-such-mesh.obj");
            // A missing file yields null instead of an exception, and a message naming the path is
            // logged.
            Assert.Null(TriMesh.LoadObj(missing, new Vector3f(1, 1, 1)));
            // Contains rather than an exact match, because the log is shared with everything else
            // that ran.
            Assert.Contains(Logging.Messages.ToList(), m => m.Contains(missing));

            // The file's dot decimals read the same where the culture writes a decimal comma.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes 0,5, so the diffuse value only parses as 0.5 if the loader reads
            // numbers without regard to the thread's culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.True(LoadCube().submeshes[0].material.diffuse == new MyColor(0.5, 0.5, 0.5, 1)); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void FromMeshFillsTheEnclosedHoleOfAClosedBoxOnly()
        {
            TriMesh closed = LoadCube();
            // Hollow 8³ lattice: only the outer layer is hit, 512 − 216 = 296 voxels, and empty
            // cells are null in the lattice.
            Voxelization shell = Voxelization.FromMesh(closed, new Point3(8, 8, 8), false);
            Assert.Equal(8 * 8 * 8 - 6 * 6 * 6, shell.voxels.Count);
            Assert.Null(shell.lattice[3, 3, 3]);
            // With filling on, the enclosed 6³ interior is added, but interior voxels touch no
            // triangle.
            Voxelization filled = Voxelization.FromMesh(closed, new Point3(8, 8, 8), true);
            Assert.Equal(8 * 8 * 8, filled.voxels.Count);
            Assert.Empty(filled.lattice[3, 3, 3].intersectingTriangles);

            List<Pair<TriMesh.Triangle, List<Voxelization.Voxel>>> triangleVoxels;
            Voxelization listed = Voxelization.FromMeshWithTriangleVoxelLists(closed, new Point3(8, 8, 8), true, out triangleVoxels);
            Assert.Equal(512, listed.voxels.Count);
            // One list per triangle: 10 sides plus 2 top.
            Assert.Equal(12, triangleVoxels.Count);
            // Every voxel listed for a triangle also records that triangle among its own
            // intersections.
            Assert.All(triangleVoxels, p => Assert.All(p.b, vx => Assert.Contains(p.a, vx.intersectingTriangles)));

            // Without its top the box is open: the air inside reaches the lattice's edge.
            TriMesh open = LoadCube();
            open.submeshes.RemoveAt(1);
            Voxelization openVoxels = Voxelization.FromMesh(open, new Point3(8, 8, 8), true);
            // 296 − 36 = 260: the top layer's inner 6×6 cells lose their triangles, and since the
            // inside is open nothing is filled.
            Assert.Equal(8 * 8 * 8 - 6 * 6 * 6 - 6 * 6, openVoxels.voxels.Count);
            Assert.Null(openVoxels.lattice[3, 3, 3]);
        }

        [Fact]
        public void VoxelizationCopyPointsIntoTheSecondMesh()
        {
            TriMesh mesh = LoadCube();
            Voxelization original = Voxelization.FromMesh(mesh, new Point3(4, 4, 4), true);
            TriMesh second = new TriMesh(mesh);
            // Rebuilds the voxelization against the copied mesh instead of the one it was made
            // from.
            Voxelization copy = new Voxelization(original, second);
            Assert.Equal(original.voxels.Select(v => v.index), copy.voxels.Select(v => v.index));
            for (int i = 0; i < copy.voxels.Count; i++)
            {
                Voxelization.Voxel a = original.voxels[i], b = copy.voxels[i];
                // Lookup by index on the copy returns the copy's own voxel object.
                Assert.Same(b, copy.GetVoxel(b.index));
                // Triangle references are remapped by submesh and triangle index into the second
                // mesh, in the same order.
                Assert.Equal(a.intersectingTriangles.Select(t => second.submeshes[t.submesh.index].triangles[t.index]), b.intersectingTriangles);
            }
        }

        [Fact]
        public void CreateMeshKeepsOnlyOutwardFacesNotSharedByTwoVoxels()
        {
            Voxelization voxels = Voxelization.FromMesh(LoadCube(), new Point3(3, 3, 3), true);
            Assert.Equal(27, voxels.voxels.Count);
            TriMesh surface = voxels.CreateMesh();
            // 27 cubes have 324 triangles; only the 6 × 9 squares of the outside remain.
            Assert.Equal(6 * 9 * 2, surface.submeshes[0].triangles.Count);
            // 108 triangles × 3 = 324 vertices: no vertex is shared between triangles.
            Assert.Equal(3 * 6 * 9 * 2, surface.vertices.Count);
            Vector3f center = new Vector3f(0.5f, 0.5f, 0.5f);
            foreach (TriMesh.Triangle t in surface.submeshes[0].triangles)
            {
                Vector3f centroid = (t.v[0].p + t.v[1].p + t.v[2].p) / 3;
                // For a face on x = 1, centroid − center has normal component 0.5, so the dot with
                // the unit normal is 0.5 whatever the in-face offset; 0.4 leaves slack.
                Assert.True(t.Normal.Dot(centroid - center) > 0.4f);
                // Vertex normals equal the face normal.
                Assert.Equal(t.Normal, t.v[1].n);
            }
        }

        /// <summary>
        /// Cuts the cube with the quad x = 0.5 (larger than the cube, normal along +X).
        /// </summary>
        static void CutCube(bool caps, out TriMesh.Submesh capping, out List<TriMesh.Triangle> positive, out List<TriMesh.Triangle> negative)
        {
            // A fresh cube, because the cut rewrites its submeshes.
            TriMesh mesh = LoadCube();
            List<TriMesh.Triangle> all = AllTriangles(mesh).ToList();
            // Created before the cut so cap triangles have a submesh to go into; the count further
            // down sums only submeshes 0 and 1, leaving it out.
            capping = mesh.CreateSubmesh();
            // Spans −1..2 in y and z, beyond the cube's extent, so the whole cross-section is cut.
            var quad = new[] { new Vector3f(0.5f, -1, -1), new Vector3f(0.5f, 2, -1), new Vector3f(0.5f, 2, 2), new Vector3f(0.5f, -1, 2) };
            var outside = new bool[4];
            // The branch without caps never assigns these out parameters, so they are set here
            // first.
            positive = negative = null;
            if (caps)
            {
                Graph<TriMesh.FractureCappingNodeData> g;
                mesh.IntersectMeshWithPlanarFourSidedPolygon(capping, all, quad, outside, new Point3(1, 0, 0), out positive, out negative, out g, true);
            }
            else
                mesh.IntersectMeshWithPlanarFourSidedPolygonWithoutGeneratingCappingSurfaces(capping, all, quad, outside, new Point3(1, 0, 0));
            // The four ±X triangles are not crossed; the eight others become three each.
            Assert.Equal(4 + 8 * 3, mesh.submeshes[0].triangles.Count + mesh.submeshes[1].triangles.Count);
            Planef plane = Planef.FromPointAndNormal(quad[0], Vector3f.UNIT_X);
            foreach (TriMesh.Triangle t in mesh.submeshes[0].triangles.Concat(mesh.submeshes[1].triangles))
            {
                // After splitting, no triangle straddles x = 0.5.
                Assert.True(plane.AllOnOneSide(t.v.Select(v => v.p)));
                // Each triangle's stored index still matches its position in its submesh after the
                // split.
                Assert.Equal(t.index, t.submesh.triangles.IndexOf(t));
            }
            // Splitting keeps the surface: the six unit faces still total 6.
            Assert.Equal(6.0, mesh.submeshes[0].triangles.Concat(mesh.submeshes[1].triangles).Sum(t => t.Area), 4);
        }

        [Fact]
        public void IntersectWithQuadSplitsCrossedTrianglesAndCapsTheCut()
        {
            TriMesh.Submesh capping;
            List<TriMesh.Triangle> positive, negative;
            CutCube(true, out capping, out positive, out negative);
            Assert.NotEmpty(positive);
            // Every cap triangle lands in exactly one of the two lists.
            Assert.Equal(positive.Count + negative.Count, capping.triangles.Count);
            // Each side of the cut is covered once: the cube's cross-section has area 1.
            Assert.Equal(1.0, positive.Sum(t => t.Area), 4);
            Assert.Equal(1.0, negative.Sum(t => t.Area), 4);
            // Facets lie in the cut; positive ones carry the -offset normal, negative ones the
            // +offset normal, and the two sets are wound facing opposite ways.
            float facing = Math.Sign(positive[0].Normal.x);
            Assert.All(positive, t => Assert.True(t.v.All(v => v.n.x == -1 && v.p.x == 0.5f) && t.Normal.x * facing > 0.99f));
            Assert.All(negative, t => Assert.True(t.v.All(v => v.n.x == 1 && v.p.x == 0.5f) && t.Normal.x * facing < -0.99f));

            // Without caps the capping submesh stays empty.
            CutCube(false, out capping, out positive, out negative);
            Assert.Empty(capping.triangles);
        }

        [Fact]
        public void PlanesTellSidesAndProject()
        {
            // Plane z = 2 with normal +Z (x-axis cross y-axis), so n·p + d = 0 gives d = −2.
            Plane plane = Plane.FromThreePoints(new Vector3(0, 0, 2), new Vector3(1, 0, 2), new Vector3(0, 1, 2));
            Assert.Equal(-2, plane.d, 12);
            Assert.Equal(Plane.Side.Positive, plane.OnSide(new Vector3(5, 5, 3)));
            Assert.Equal(Plane.Side.Negative, plane.OnSide(new Vector3(1, 1, 1)));
            Assert.Equal(Plane.Side.OnPlane, plane.OnSide(new Vector3(7, -3, 2)));
            Assert.True(plane.AllOnOneSide(new[] { new Vector3(0, 0, 3), new Vector3(4, 4, 2), new Vector3(1, 0, 9) }));
            // z = 3 and z = 1 lie on opposite sides.
            Assert.False(plane.AllOnOneSide(new[] { new Vector3(0, 0, 3), new Vector3(1, 0, 1) }));
            // Moves along the normal only: z goes from −1 to 2.
            Assert.Equal(new Vector3(3, 0, 2), plane.ProjectPointOntoPlane(new Vector3(3, 0, -1)));
            // Same place but opposite normal counts as not coplanar.
            Assert.False(plane.Coplanar(Plane.FromPointAndNormal(new Vector3(0, 0, 2), new Vector3(0, 0, -1))));
            Vector3 hit;
            // The line through the origin and (1,1,1) reaches z = 2 at (2,2,2).
            Assert.True(plane.IntersectLine(new Line(Vector3.ZERO, new Vector3(1, 1, 1)), out hit));
            Assert.True(hit.Distance(new Vector3(2, 2, 2)) < 1e-12);
            // A line along the x-axis is parallel to the plane and never meets it.
            Assert.False(plane.IntersectLine(new Line(Vector3.ZERO, Vector3.UNIT_X), out hit));
            // Plane space: the plane's points keep their distances and all get depth -d.
            Matrix4x4 toPlane = plane.GenerateProjectionIntoPlaneSpace();
            Vector3 a = toPlane * new Vector3(1, 2, 2), b = toPlane * new Vector3(4, 6, 2);
            // (1,2,2) and (4,6,2) are a 3-4-5 pair, so 5 apart.
            Assert.Equal(5, a.Distance(b), 12);
            Assert.Equal(2, a.Z, 12);
            Assert.Equal(2, b.Z, 12);

            // The normal (0,4,0) is not unit length; d = −5 shows it is normalized,
            // −(0,1,0)·(3,5,7).
            Planef planef = Planef.FromPointAndNormal(new Vector3f(3, 5, 7), new Vector3f(0, 4, 0));
            Assert.Equal(-5, planef.d);
            Assert.Equal(Planef.Side.Positive, planef.OnSide(new Vector3f(0, 6, 0)));
            Assert.Equal(Planef.Side.OnPlane, planef.OnSide(new Vector3f(-8, 5, 1)));
            // Drops onto y = 5, keeping x and z.
            Assert.Equal(new Vector3f(1, 5, 1), planef.ProjectPointOntoPlane(new Vector3f(1, -3, 1)));
            Vector3f c = planef.GenerateProjectionIntoPlaneSpace() * new Vector3f(1, 5, 1);
            Assert.Equal(5, c.z, 5);
            // (1,5,1) sits (1,1) away in-plane from the plane's foot at the origin, so √2.
            Assert.Equal(Math.Sqrt(2), Math.Sqrt(c.x * c.x + c.y * c.y), 5);
        }

        [Fact]
        public void RealQuadraticRootsGivesTwoOneOrNoRoots()
        {
            // x² − 3x + 2 = (x − 2)(x − 1); the larger root comes first.
            Assert.Equal(new[] { 2.0, 1.0 }, Tools.RealQuadraticRoots(1, -3, 2));
            // A double root is reported once.
            Assert.Equal(new[] { -1.0 }, Tools.RealQuadraticRoots(1, 2, 1));
            // Negative discriminant: no real roots.
            Assert.Empty(Tools.RealQuadraticRoots(1, 0, 1));
        }

        [Fact]
        public void ExtensionMethodsWrapAroundAndTakeMedians()
        {
            var l = new List<int> { 10, 11, 12, 13, 14 };
            Assert.Equal(14, l.PreviousWrapping(0));
            Assert.Equal(10, l.NextWrapping(4));
            // 11 sits at index 1; 1 − 7 = −6 wraps to 4, giving 14, and 1 + 7 = 8 wraps to 3,
            // giving 13.
            Assert.Equal(14, l.GetCircularOffset(11, -7));
            Assert.Equal(13, l.GetCircularOffset(11, 7));
            Assert.Equal(2, new[] { 3.0, 1, 2 }.Median(x => x));
            // Even count: the mean of the middle two after sorting, (2 + 3) / 2.
            Assert.Equal(2.5, new[] { 4.0, 1, 3, 2 }.Median(x => x));
            // An empty sequence gives −1.
            Assert.Equal(-1, new double[0].Median(x => x));
        }

        /// <summary>
        /// Test types covering a plain cloneable field, a list, a dictionary and an unset list.
        /// </summary>
        public class Item : BaseCloneable { public int value; }
        public class Holder : BaseCloneable
        {
            public Item single = new Item();
            public List<Item> list = new List<Item> { new Item { value = 1 }, new Item { value = 2 } };
            public Dictionary<string, Item> dictionary = new Dictionary<string, Item> { { "a", new Item { value = 3 } } };
            public List<Item> unset;
        }

        [Fact]
        public void BaseCloneableCopiesCloneableFieldsListItemsAndDictionaryValues()
        {
            var original = new Holder();
            // Snapshot taken so the original list can be shown untouched by cloning.
            Item[] items = original.list.ToArray();
            var copy = (Holder)original.Clone();
            Assert.NotSame(original.single, copy.single);
            Assert.NotSame(original.list, copy.list);
            Assert.Equal(items, original.list);
            Assert.Equal(new[] { 1, 2 }, copy.list.Select(i => i.value));
            // The copy's items are new instances, not the originals.
            Assert.All(copy.list, i => Assert.DoesNotContain(i, items));
            Assert.NotSame(original.dictionary, copy.dictionary);
            Assert.NotSame(original.dictionary["a"], copy.dictionary["a"]);
            Assert.Equal(3, copy.dictionary["a"].value);
            // A null list field stays null.
            Assert.Null(copy.unset);

            // Null fields, list items and dictionary values are copied as null.
            var gaps = new Holder { single = null, list = new List<Item> { null }, dictionary = new Dictionary<string, Item> { { "a", null } } };
            var gapsCopy = (Holder)gaps.Clone();
            Assert.Null(gapsCopy.single);
            Assert.Equal(new Item[] { null }, gapsCopy.list);
            Assert.Null(gapsCopy.dictionary["a"]);
        }

        [Fact]
        public void TimingAccumulatesAcrossStartStopPairs()
        {
            // A distinctive name, since timers live in one static dictionary keyed by name.
            string name = "LibraryTests timer";
            Timing.StartTimer(name);
            Thread.Sleep(20);
            Timing.StopTimer(name);
            TimeSpan first = Timing.timers[name].Elapsed;
            // A 15 ms floor under a 20 ms sleep allows for timer resolution.
            Assert.True(first.TotalMilliseconds >= 15);
            Thread.Sleep(20);
            // Stopping a stopped timer leaves its elapsed time unchanged.
            Timing.StopTimer(name);
            Assert.Equal(first, Timing.timers[name].Elapsed);
            Timing.StartTimer(name);
            Thread.Sleep(20);
            Timing.StartTimer(name); // already running: carries on
            Timing.StopTimer(name);
            // Elapsed time accumulates across start/stop pairs instead of restarting.
            Assert.True(Timing.timers[name].Elapsed.TotalMilliseconds >= first.TotalMilliseconds + 15);
        }
    }
}
