/*
 * Holds one stroke's visibility rule: a default, toggle polygons that flip it in angle-grid space,
 * and a stack of 3D boundary polygons grown by AddPolygon and shrunk by RemovePolygon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelsaTor;

namespace PhysicsTestbed
{
    public partial class VisibilityConstraint
    {
        public enum DefaultVisibility { Visible, Invisible };
        public DefaultVisibility defaultType = DefaultVisibility.Visible;
        public List<VisibilityPolygon> polygons = new List<VisibilityPolygon>();
        public List<Polygon> togglePolygons = new List<Polygon>();
        /// <summary>
        /// The stroke that owns this constraint.
        /// </summary>
        public Stroke ParentID;
        
        //Empty constructor
        public VisibilityConstraint()
        {
            // Constructor must have no args
        }

        public void CopyFromOtherConstraint(VisibilityConstraint otherConstraint)
        {
            // Only defaultType and polygons are copied, each polygon into a new list;
            // togglePolygons, ParentID and each polygon's handleIndices are not, so a Clone starts
            // without them.
            defaultType = otherConstraint.defaultType;
            polygons.Clear();
            foreach (VisibilityPolygon polygonToCopy in otherConstraint.polygons)
            {
                VisibilityPolygon newPolygon = new VisibilityPolygon();
                newPolygon.visible = polygonToCopy.visible;
                foreach (Vector3 point3d in polygonToCopy.boundaryPoints3d)
                {
                    newPolygon.boundaryPoints3d.Add(point3d);
                }
                polygons.Add(newPolygon);
            }
        }

        public void AddPolygon(Vector3 point, bool visible)
        {
            // Each new point joins every earlier polygon too, so after points a, b, c the polygons
            // hold [a,b,c], [b,c], [c], and the last polygon is always the newest.
            foreach (VisibilityPolygon polygon in polygons)
            {
                polygon.boundaryPoints3d.Add(point);
            }
            VisibilityPolygon newPolygon = new VisibilityPolygon();
            newPolygon.visible = visible;
            newPolygon.boundaryPoints3d.Add(point);
            polygons.Add(newPolygon);
        }

        public void RemovePolygon(Vector3 point, IDAllocator<Stroke> strokeAllocator, IDAllocator<CustomSurface> surfaceAllocator, Dictionary<CustomSurface, List<Vector3>> deletedPolygons)
        {
            // With two or fewer polygons nothing is removed.
            if (polygons.Count <= 2)
            {
                return;
            }
            if (deletedPolygons != null)
            {
                // The removed polygon's points are recorded under the owning surface;
                // Dictionary.Add throws if that surface already has an entry.
                List<Vector3> polygonToStore = new List<Vector3>();
                foreach (Vector3 point3d in polygons[polygons.Count - 1].boundaryPoints3d)
                {
                    polygonToStore.Add(point3d);
                }
                deletedPolygons.Add(surfaceAllocator[strokeAllocator[ParentID]], polygonToStore);
            }
            polygons.RemoveAt(polygons.Count - 1);
            // Dropping the last point of every remaining polygon undoes the append AddPolygon made
            // to them.
            foreach (VisibilityPolygon polygon in polygons)
            {
                polygon.boundaryPoints3d.RemoveAt(polygon.boundaryPoints3d.Count - 1);
            }
        }

        public VisibilityConstraint Clone()
        {
            VisibilityConstraint newConstraint = new VisibilityConstraint();
            newConstraint.CopyFromOtherConstraint(this); 
            return newConstraint;
        }

        public bool VisibleAtOrientation(Orientation orientation)
        {
            // Only togglePolygons, by the first contour of each, are tested; lying inside several
            // still flips once, so with default Invisible a point in any toggle polygon is
            // visible.
            Vector2 index = Program.window.angleControlPanel.angleControl.grid.GetFractionalIndexAtOrientation(orientation);
            bool result = true;
            if (defaultType == DefaultVisibility.Invisible)
                result = false;
            bool isInsideAPolygon = togglePolygons.Any((p) => { return p.contours[0].ContainsPoint(index); });
            if (isInsideAPolygon)
                result = !result;
            return result;
        }
    }
}
