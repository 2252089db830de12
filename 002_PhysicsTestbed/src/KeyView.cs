/*
 * A serializable key point in an interpolation grid, holding a grid index, optional spline data
 * and whether it is primary or derived. Orientation is not stored but looked up from the parent
 * grid at the index. The grid reference is left out of XML, so the parameterless constructor
 * reattaches it to the main window's angle-control grid.
 */
using System;
using System.Xml.Serialization;
using MelsaTor;

namespace PhysicsTestbed
{
    [Serializable]
    [XmlInclude(typeof(Spline))]
    [XmlInclude(typeof(Polygon))]
    [XmlInclude(typeof(double))]
    [XmlInclude(typeof(VisibilityConstraint))]
    [XmlInclude(typeof(OverlapConstraint))]
    public class KeyView
    {
        // Data can be associated with this view, depending on what is being interpolated
        [XmlIgnore]
        public InterpolationGrid parentGrid;
        public Point2 index;
        public KeyView()
        {
            // XmlSerializer builds objects through this constructor, so a deserialized view ends
            // up with the main window's grid.
            parentGrid = Program.window.angleControlPanel.angleControl.grid;
        }
        public KeyView(InterpolationGrid parentGrid)
        {
            this.parentGrid = parentGrid;
        }
        public Orientation Orientation
        {
            get
            {
                return parentGrid.GetOrientationAtIndex(index);
            }
        }
        public Spline spline;
        public Orientation sourceOrienationForDerivedPoint;
        public enum Type
        {
            Derived,
            Primary,
        }
        public Type type = Type.Primary;
        public bool promotedFromEarlierFrame = false;
    }
}
