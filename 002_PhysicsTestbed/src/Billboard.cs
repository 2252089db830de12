/*
 * A Billboard holds a set of strokes and derives one anchor point from them. CalculatePosition
 * asks each stroke to refresh its 3D positions and averages their frame goals into
 * boneSpacePosition. The get methods rotate that point by an Orientation's matrix to give a screen
 * offset or a depth. GenerateRenderedPolygon asks a stroke for its polygon and shifts it by that
 * offset. Removing the last stroke removes the billboard from the window's parts list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelsaTor;
using System.Xml.Serialization;

namespace PhysicsTestbed
{
    public class Billboard
    {
        protected static Random rand = new Random();

        /// <summary>
        /// When false, CalculatePosition pins the anchor to the origin, so rendered strokes get no
        /// offset.
        /// </summary>
        public bool moveIn3D = true;

        public List<Stroke> strokes = new List<Stroke>();

        /// <summary>
        /// Not serialized; it is rebuilt by CalculatePosition from the strokes' frame goals.
        /// </summary>
        [XmlIgnore]
        public Vector3 boneSpacePosition = Vector3.ZERO;

        public Billboard()
        {
        }

        public void AddStroke(Stroke s)
        {
            strokes.Add(s);
        }

        /// <summary>
        /// When the last stroke is removed, the billboard removes itself from the window's parts.
        /// </summary>
        public void RemoveStroke(Stroke s)
        {
            strokes.Remove(s);
            if (strokes.Count == 0)
                Destroy();
        }

        public Vector2 GetPosition(Orientation orientation)
        {
            // Same rotation as Get3DPosition, with Z dropped, giving the 2D screen offset.
            return Get3DPosition(orientation).Vector2;
        }

        public Vector3 Get3DPosition(Orientation orientation)
        {
            return orientation.MatrixForm * boneSpacePosition;
        }

        public double Get3DDepth(Orientation orientation)
        {
            // Uses the same product as Get3DPosition and keeps only Z, so depth and screen
            // position always agree for a given orientation.
            return (orientation.MatrixForm * this.boneSpacePosition).Z;
        }

        public void Destroy()
        {
            Program.window.parts.Remove(this);
        }

        public void OnStrokeUpdate(Stroke stroke)
        {
            CalculatePosition();
        }

        public void CalculatePosition()
        {
            if (!moveIn3D)
            {
                boneSpacePosition = Vector3.ZERO;
                return;
            }

            // Strokes refresh their goal positions first, so the average below reads up-to-date
            // values.
            foreach (Stroke s in strokes)
                s.Update3DPosition();

            // An average of per-stroke averages, so each stroke counts once whatever its frame
            // count: frames (0,0,0) and (2,0,0) average to (1,0,0), a one-frame stroke at (4,0,0)
            // gives (4,0,0), and the result is (2.5,0,0).
            this.boneSpacePosition = strokes.Average(s => s.frames.Average(f => f.goal3DPosition));
            Vector3.IsNan(boneSpacePosition);
        }

        public Polygon GenerateRenderedPolygon(Stroke s, Orientation orientation)
        {
            Polygon renderedPolygon = s.GeneratePolygonAtOrientation(orientation, Program.CurrentFrame, this);

            // A null polygon from the stroke is passed straight back to the caller.
            if (renderedPolygon == null)
                return null;

            Vector2 offset = GetPosition(orientation);

            // The offset goes onto a Polygon built from the stroke's result, not onto the object
            // the stroke returned.
            renderedPolygon = new Polygon(renderedPolygon);
            renderedPolygon.Translate(offset);

            return renderedPolygon;
        }

        public void HandleMerging()
        {
        }
    }
}
