/*
 * Stores a stroke as keyframes (StrokeFrame) kept in ascending frameNo order, and turns them into
 * per-view drawing data for any frame and orientation. Exact frames go straight to their key.
 * In-between frames go through GetBoundingFrames, which finds the nearest key on each side and an
 * interpolation ratio that the polygon, hint-polygon and depth methods blend with.
 * GenerateStrokeInstance gathers spline, polygon, depth, constraints, selection and handles into
 * one StrokeInstance, folding left-facing views onto the right side and flipping the results back.
 * Much of the work reads shared state on Program.window: parts, all strokes, selection, timeline
 * length and the angle grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using MelsaTor;

namespace PhysicsTestbed
{
    public class Stroke
    {
        /// <summary>
        /// Derived rather than stored, so it is excluded from XML. Each read scans every part and
        /// returns the first whose strokes list holds this instance, or null if none does.
        /// </summary>
        [XmlIgnore]
        public Billboard OwnerPart { get { foreach(var part in Program.window.parts)if(part.strokes.Contains(this))return part; return null; } }
        public MyColor fillColor = MyColor.Transparent, lineColor = MyColor.Black;
        public double lineThickness = Teddy2DConstants.DefaultLineThickness;

        /// <summary>
        /// FindOrGenerateFrame inserts new keys in sorted position, so frames[0] is the
        /// lowest-numbered key, which GetBoundingFrames copies.
        /// </summary>
        public List<StrokeFrame> frames = new List<StrokeFrame>();
        public string name = "", shapeCSG = "", sameZOrder = "";

        /// <summary>
        /// Not serialized, so the constructor assigns a fresh value on every creation, including
        /// when XmlSerializer rebuilds a stroke through the parameterless constructor.
        /// </summary>
        [XmlIgnore]
        public int ID = -1;

        public List<OverlapConstraint> overlapConstraints = new List<OverlapConstraint>();
        public VisibilityConstraint visibilityConstraint = new VisibilityConstraint();

        /// <summary>
        /// Integer grid cells, each naming the top-left corner of a unit square. A view whose grid
        /// index falls in a listed cell is pushed onto the boundary of the blocked region in
        /// GeneratePolygonAtOrientation.
        /// </summary>
        public List<Point2> hysteresisBlocks = new List<Point2>();

        /// <summary>
        /// Of these flags, this class itself reads only mirrorLeftHempisphere, in the
        /// stroke-instance builders.
        /// </summary>
        public bool rotateTopAndBottom = true;
        public bool mirrorBottomToTop = true;
        public bool mirrorFrontToBack = true;
        public bool mirrorLeftHempisphere = true;

        /// <summary>
        /// Takes one more than the highest ID among existing strokes, or 1 when there are none;
        /// with IDs 1, 4 and 2 present the new stroke gets 5. Program.window must exist before any
        /// stroke is constructed.
        /// </summary>
        public Stroke()
        {
            if (Program.window.AllStrokes.Count == 0)
                ID = 1;
            else
                ID = Program.window.AllStrokes.Max(s => s.ID) + 1;
        }

        /// <summary>
        /// Returns the key at this frame, creating and inserting one when missing.
        /// </summary>
        public StrokeFrame FindOrGenerateFrame(int frame)
        {
            StrokeFrame strokeFrame = frames.FirstOrDefault(f => f.frameNo == frame);
            if (strokeFrame == null)
            {
                strokeFrame = new StrokeFrame();
                
                strokeFrame.frameNo = frame;
                strokeFrame.stroke = this;
                // The number of keys with a lower frame number is the sorted insertion index: keys
                // 0, 10, 20 plus a new 15 gives index 2, so the list becomes 0, 10, 15, 20.
                frames.Insert(frames.Count(f => f.frameNo < frame), strokeFrame);
            }
            
            return strokeFrame;
        }

        public StrokeFrame FindFrame(int frame)
        {
            return frames.FirstOrDefault(f => f.frameNo == frame);
        }

        /// <summary>
        /// Returns the key at or before the frame (a), the key at or after it (b), and the fraction
        /// of the way from a to b (c).
        /// </summary>
        public Triple<StrokeFrame, StrokeFrame, double> GetBoundingFrames(int frame)
        {
            bool fakeLast = true;
            StrokeFrame fakeLastFrame = null;
            if (fakeLast)
            {
                // With two or more keys and none on the timeline's final frame, a temporary key
                // copying the first key's data is appended at NumFrames-1, so frames after the
                // last real key blend back toward the first. With keys 0 and 10, NumFrames 30 and
                // frame 20, the bounds are 10 and 29 and c = 10/19 ≈ 0.526.
                if (frames.Count > 1)
                {
                    if (!frames.Any(f => f.frameNo == Program.window.animationPanel.timeline.NumFrames - 1))
                    {
                        fakeLastFrame = new StrokeFrame();
                        fakeLastFrame.frameNo = Program.window.animationPanel.timeline.NumFrames - 1;
                        fakeLastFrame.goal3DPosition = frames[0].goal3DPosition;
                        fakeLastFrame.pointGroup = frames[0].pointGroup;
                        fakeLastFrame.splineCenters = frames[0].splineCenters;
                        fakeLastFrame.stroke = this;
                        fakeLastFrame.hintViews = frames[0].hintViews;
                        frames.Add(fakeLastFrame);
                    }
                }
            }

            var bottomFrame = frames.Where(f => f.frameNo <= frame).ArgMax(f => f.frameNo);
            var topFrame = frames.Where(f => f.frameNo >= frame).ArgMin(f => f.frameNo);

            // Before the first key or past the last one, only one side has a key, and it serves as
            // both bounds.
            if (topFrame == null)
                topFrame = bottomFrame;
            else
                if (bottomFrame == null)
                    bottomFrame = topFrame;

            double ratio;
            // When both bounds are the same key (the frame sits on a key, or only one side
            // exists), c is 0, which also avoids a zero denominator. Frame 5 between keys 0 and 10
            // gives c = 0.5.
            if (ReferenceEquals(topFrame, bottomFrame))
                ratio = 0;
            else
                ratio = (double)(frame - bottomFrame.frameNo) / (topFrame.frameNo - bottomFrame.frameNo);
            // The temporary key is taken out again so the stored list is unchanged, though it may
            // still be returned as bound b.
            if (fakeLastFrame != null)
                frames.Remove(fakeLastFrame);
            return new Triple<StrokeFrame, StrokeFrame, double>(bottomFrame, topFrame, ratio);
        }

        public void ReceiveSpline(Spline spline, int frame, Orientation orientation)
        {
            // Creates the key first if needed, so receiving a spline on an empty frame adds a new
            // key.
            FindOrGenerateFrame(frame).ReceiveSpline(spline, orientation);
        }
        
        public Polygon GeneratePolygonAtOrientation(Orientation orientation, int frame, Billboard billboard)
        {
            var fractionalIndex = (Program.window.angleControlPanel.angleControl.grid.GetFractionalIndexAtOrientation(orientation));
            // A block at (X, Y) covers x in [X, X+1] and y in [Y-1, Y], so the cell holding the
            // index is (floor x, floor y + 1). Index (2.3, 4.6) tests block (2, 5).
            if (hysteresisBlocks.Contains(new Point2((int)Math.Floor(fractionalIndex.X), ((int)Math.Floor(fractionalIndex.Y) + 1))))
            {
                var multiple = new Polygon();
                foreach (var block in hysteresisBlocks)
                {
                    var newPoly = new Polygon();
                    var contour = newPoly.CreateContour();
                    var bb = new BoundingBox2(); bb.AddPoint(block.Vector2); bb.AddPoint(block.Vector2 + new Vector2(1, -1));
                    for (int i = 0; i < 4; i++)
                        contour.AddVertex(bb.Corners[i]);
                    // Squares are merged one by one, so adjacent blocks become a single region
                    // whose outer edges are the snapping targets.
                    multiple = Polygon.Union(multiple, newPoly);
                }

                // When only half the grid is shown, each block is also added at its mirror about
                // x = 0, keeping the blocked region symmetric for mirrored left-side views.
                if (!Program.window.angleControlPanel.fullGridCheckBox.Checked)
                {
                    foreach (var block in hysteresisBlocks)
                    {
                        var newPoly = new Polygon();
                        var contour = newPoly.CreateContour();
                        // -X-1 reflects the square's span about x = 0: block X = 2 spanning 2..3
                        // becomes -3 spanning -3..-2.
                        var bb = new BoundingBox2(); var p = new Point2(-block.X - 1, block.Y);
                        bb.AddPoint(p.Vector2); bb.AddPoint(p.Vector2 + new Vector2(1, -1));
                        for (int i = 0; i < 4; i++)
                            contour.AddVertex(bb.Corners[i]);
                        multiple = Polygon.Union(multiple, newPoly);
                    }
                }

                // Edges must be generated before the edges list is read below.
                multiple.GenerateEdges();
                var index = fractionalIndex;
                // Picks the point on any edge of the blocked region nearest the current index. The
                // view is moved onto the region's border, and the polygon is built for that
                // orientation instead.
                var closestPoint = multiple.edges.Select(e => e.LineSegment2.NearestPointOnSegment(index)).ArgMin(v => v.DistanceSq(index));
                index = closestPoint;
                orientation = Program.window.angleControlPanel.angleControl.grid.GetOrientationAtIndex(index);
            }
            // A key at this exact frame produces its polygon directly. Otherwise the bounding
            // keys' hint-aware polygons are blended by ratio c.
            if (FindFrame(frame) != null)
                return FindFrame(frame).GeneratePolygonAtOrientation(orientation, billboard);
            else
            {
                {
                    var boundingFrames = GetBoundingFrames(frame);
                    if (ReferenceEquals(boundingFrames.a, boundingFrames.b))
                        return boundingFrames.a.GeneratePolygonAtOrientation(orientation, billboard);
                    else
                    {
                        var lower = boundingFrames.a.GeneratePolygonWithHintsAtOrientation(orientation, billboard);
                        var upper = boundingFrames.b.GeneratePolygonWithHintsAtOrientation(orientation, billboard);
                        return GenericPolygonInterpolator.InterpolatePolygons(lower, upper, boundingFrames.c).poly;
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup as GeneratePolygonAtOrientation, but for the hint outline and without block
        /// snapping.
        /// </summary>
        public Polygon GenerateHintPolygonAtOrientation(Orientation orientation, int frame, Billboard billboard)
        {
            if (FindFrame(frame) != null)
                return FindFrame(frame).GenerateHintPolygonAtOrientation(orientation, billboard);
            else
            {
                var boundingFrames = GetBoundingFrames(frame);
                if (ReferenceEquals(boundingFrames.a, boundingFrames.b))
                    return boundingFrames.a.GeneratePolygonAtOrientation(orientation, billboard);
                else
                {
                    var lower = boundingFrames.a.GenerateHintPolygonAtOrientation(orientation, billboard);
                    var upper = boundingFrames.b.GenerateHintPolygonAtOrientation(orientation, billboard);
                    // Weights are (1 - c, c): with c = 0.25 the lower key contributes 0.75 and the
                    // upper 0.25.
                    return GenericPolygonInterpolator.InterpolatePolygons(new List<Polygon>() { lower, upper }, new List<double>() { (1 - boundingFrames.c), boundingFrames.c });
                }
            }
        }

        /// <summary>
        /// The body matches GenerateStrokeInstance step for step.
        /// </summary>
        public StrokeInstance GenerateStrokeInstanceOld(int frame, Orientation orientation)
        {
            var si = new StrokeInstance();
            bool shouldMirror = false;
            if (orientation.Z.X < 0 && mirrorLeftHempisphere)
            {
                shouldMirror = true;
                var fractionalIndex = Program.window.angleControlPanel.angleControl.grid.GetFractionalIndexAtOrientation(orientation);
                fractionalIndex.X = -fractionalIndex.X;
                orientation = Program.window.angleControlPanel.angleControl.grid.GetOrientationAtIndex(fractionalIndex);
            }
            
            si.stroke = this;
            si.spline = GetSplineAtOrientation(frame, orientation);
            si.poly = GeneratePolygonAtOrientation(orientation, frame, OwnerPart);
            si.z = GetGoal3DDepth(frame, orientation);
            si.overlapConstraints = new List<Pair<int, int>>();
            foreach (var over in overlapConstraints)
            {
                var constraint = over.GetConstraint(orientation);
                if (constraint != null)
                    si.overlapConstraints.Add(constraint);
            }
            si.visible = visibilityConstraint.VisibleAtOrientation(orientation);
            si.selected = Program.window.SelectedStrokes.Contains(this);
            si.strokeFrame = FindFrame(frame);
            si.orientation = orientation;
            si.frame = frame;
            if (si.strokeFrame != null && si.strokeFrame.pointGroup.points.Any(p => p.Orientation == si.orientation && p.type == KeyView.Type.Primary))
                si.primary = true;

            if (si.primary && si.selected)
                si.hintPoly = GenerateHintPolygonAtOrientation(orientation, frame, OwnerPart);

            if (si.spline != null)
            {
                foreach (var h in si.spline.handles)
                {
                    var hi = new HandleInstance();
                    hi.strokeInstance = si;
                    hi.handle = h;
                    si.handles.Add(hi);
                }
            }
            if (si.poly != null)
            {
                var adjust = OwnerPart.GetPosition(orientation);
                si.renderedPolygon = new Polygon(si.poly);
                si.renderedPolygon.Translate(adjust);
            }
            if (si.hintPoly != null)
            {
                var adjust = OwnerPart.GetPosition(orientation);
                si.hintPoly.Translate(adjust);
            }
            if (shouldMirror)
            {
                if (si.csgPolygon != null)
                    si.csgPolygon.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
                if (si.hintPoly != null)
                    si.hintPoly.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
                if (si.poly != null)
                    si.poly.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
                if (si.renderedPolygon != null)
                    si.renderedPolygon.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
                if (si.spline != null)
                    si.spline.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
            }

            return si;
        }


        public StrokeInstance GenerateStrokeInstance(int frame, Orientation orientation)
        {
            var si = new StrokeInstance();
            bool shouldMirror = false;
            // A view facing left (Z.X < 0) is replaced by its mirror, with the grid X index
            // negated. All data is built for that right-side view, and shouldMirror flips it back
            // at the end.
            if (orientation.Z.X < 0 && mirrorLeftHempisphere)
            {
                shouldMirror = true;
                var fractionalIndex = Program.window.angleControlPanel.angleControl.grid.GetFractionalIndexAtOrientation(orientation);
                fractionalIndex.X = -fractionalIndex.X;
                orientation = Program.window.angleControlPanel.angleControl.grid.GetOrientationAtIndex(fractionalIndex);
            }

            si.stroke = this;
            si.spline = GetSplineAtOrientation(frame, orientation);
            // The polygon is in part-local coordinates; only the renderedPolygon copy below is
            // moved to the part's position.
            si.poly = GeneratePolygonAtOrientation(orientation, frame, OwnerPart);
            si.z = GetGoal3DDepth(frame, orientation);
            si.overlapConstraints = new List<Pair<int, int>>();
            foreach (var over in overlapConstraints)
            {
                var constraint = over.GetConstraint(orientation);
                if (constraint != null)
                    si.overlapConstraints.Add(constraint);
            }
            si.visible = visibilityConstraint.VisibleAtOrientation(orientation);
            si.selected = Program.window.SelectedStrokes.Contains(this);
            si.strokeFrame = FindFrame(frame);
            si.orientation = orientation;
            si.frame = frame;
            // Primary only when this frame is itself a key and its point group has a Primary point
            // at exactly this orientation. The orientation compared is the folded one when
            // mirroring applied.
            if (si.strokeFrame != null && si.strokeFrame.pointGroup.points.Any(p => p.Orientation == si.orientation && p.type == KeyView.Type.Primary))
                si.primary = true;

            // Hint outlines are computed only for primary views of selected strokes, since they
            // are the costlier extra polygon.
            if (si.primary && si.selected)
                si.hintPoly = GenerateHintPolygonAtOrientation(orientation, frame, OwnerPart);

            // Each spline handle is wrapped with a back-reference to this instance.
            if (si.spline != null)
            {
                foreach (var h in si.spline.handles)
                {
                    var hi = new HandleInstance();
                    hi.strokeInstance = si;
                    hi.handle = h;
                    si.handles.Add(hi);
                }
            }
            if (si.poly != null)
            {
                var adjust = OwnerPart.GetPosition(orientation);
                // A copy is translated, so poly keeps its local coordinates while renderedPolygon
                // holds the placed one.
                si.renderedPolygon = new Polygon(si.poly);
                si.renderedPolygon.Translate(adjust);
            }
            if (si.hintPoly != null)
            {
                var adjust = OwnerPart.GetPosition(orientation);
                si.hintPoly.Translate(adjust);
            }
            // The flip runs after translation, so the part offset is mirrored along with the
            // shapes.
            if (shouldMirror)
            {
                if (si.csgPolygon != null)
                    si.csgPolygon.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
                if (si.hintPoly != null)
                    si.hintPoly.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
                if (si.poly != null)
                    si.poly.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
                if (si.renderedPolygon != null)
                    si.renderedPolygon.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
                if (si.spline != null)
                    si.spline.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
            }

            return si;
        }

        /// <summary>
        /// Returns a spline only when both bounds are the same key. This is null strictly between
        /// two keys, including the span toward the temporary looping key.
        /// </summary>
        public Spline GetSplineAtOrientation(int frame, Orientation orientation)
        {
            var boundingFrames = GetBoundingFrames(frame);
            if (ReferenceEquals(boundingFrames.a, boundingFrames.b))
                return boundingFrames.a.GetSplineAtOrientation(orientation);
            else
                return null;
        }
        
        public void Destroy()
        {
            // OwnerPart is found by searching parts' stroke lists, so it has to be read before
            // RemoveStroke takes this stroke out. Afterwards, overlap constraints on every stroke
            // that point at this one are dropped.
            OwnerPart.RemoveStroke(this);
            Program.window.partsListPanel.RefreshPartsList();
            foreach (var part in Program.window.AllStrokes)
                part.overlapConstraints.RemoveAll(oc => ReferenceEquals(oc.overPart, this));
        }

        /// <summary>
        /// Removing the last remaining key deletes the whole stroke through the window.
        /// </summary>
        public void DeleteFrame(StrokeFrame frame)
        {
            frames.Remove(frame);
            if (frames.Count == 0)
                Program.window.DeleteStroke(this);
        }

        public double GetGoal3DDepth(int frame, Orientation orientation)
        {
            var boundingFrames = GetBoundingFrames(frame);
            // Linear blend of the two keys' depths: depth 2 and 6 with c = 0.25 gives 2·0.75 +
            // 6·0.25 = 3. With a single key, c is 0 and its own depth is returned.
            return boundingFrames.a.GetGoal3DDepth(orientation) * (1 - boundingFrames.c) + boundingFrames.b.GetGoal3DDepth(orientation) * boundingFrames.c;
        }
        
        public void UpdatePoints()
        {
            // Cascades to every key, the temporary looping key excluded since it exists only
            // inside GetBoundingFrames.
            foreach (var f in frames)
                f.UpdatePoints();
        }

        public void Update3DPosition()
        {
            foreach (var frame in frames)
                frame.Update3DPosition();
        }

        public void DeletePose(int frame, Orientation orientation)
        {
            // Expects a key to exist at this frame; FindFrame returns null when there is none.
            FindFrame(frame).DeletePose(orientation);
        }
    }
}
