/*
 * Loads a mesh from the first argument, or from cube.obj beside the executable, and voxelizes it
 * twice on an 8×8×8 lattice, with FromMesh's flag false and then true. It then builds a surface
 * mesh from the second voxelization and prints counts from each stage. A failed load prints the
 * logged messages and exits with 1.
 */
using System;
using System.IO;
using System.Linq;
using MelsaTor;

namespace MelsaTorExample
{
    /// <summary>
    /// Loads an .obj file (default: the shipped cube.obj), voxelizes it on an 8×8×8 lattice with
    /// its enclosed holes filled, and prints the figures of each step.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cube.obj");
            TriMesh mesh = TriMesh.LoadObj(path, new Vector3f(1, 1, 1));
            if (mesh == null)
            {
                // A null mesh means the load failed, and the reasons are read back from
                // Logging.Messages.
                Console.Error.WriteLine(string.Join(Environment.NewLine, Logging.Messages));
                return 1;
            }
            Console.WriteLine("{0}: {1} vertices, {2} triangles in {3} submeshes", Path.GetFileName(path),
                mesh.vertices.Count, mesh.submeshes.Sum(s => s.triangles.Count), mesh.submeshes.Count);

            Point3 resolution = new Point3(8, 8, 8);
            Voxelization shell = Voxelization.FromMesh(mesh, resolution, false);
            // The holes are counted on the false-flag voxelization.
            int holes = shell.FindHoles().Count;
            Voxelization voxels = Voxelization.FromMesh(mesh, resolution, true);
            // The filled voxel count is the true-flag count minus the false-flag count; for
            // example, 300 and 296 report 4.
            Console.WriteLine("Voxels ({0}x{1}x{2} lattice): {3}; holes filled: {4} ({5} voxels)", resolution.x, resolution.y,
                resolution.z, voxels.voxels.Count, holes, voxels.voxels.Count - shell.voxels.Count);

            TriMesh surface = voxels.CreateMesh();
            Console.WriteLine("Voxel surface mesh: {0} triangles", surface.submeshes.Sum(s => s.triangles.Count));
            return 0;
        }
    }
}
