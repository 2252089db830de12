/*
 * Keeps one frame of a stroke as a set of key views, each a spline drawn at a grid index of view
 * orientations, and turns them into a polygon for any orientation. ReceiveSpline and DeletePose
 * are the edit paths: they change the primary points and splineCenters, rebuild derived points
 * through UpdatePoints, re-estimate goal3DPosition through Update3DPosition, then notify the
 * stroke's owner part. UpdatePoints fills rows and columns of the grid from the drawn views using
 * the stroke's rotate and mirror flags, and ends by retriangulating pointGroup. Polygon requests
 * get an interpolation method from the group and go to PerformInterpolation, which blends shifted
 * polygons of nearby key views together with their colored hints. Hints are stored per grid index
 * as positions and become polygon vertex indices only when read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelsaTor;

namespace PhysicsTestbed
{
    public class StrokeFrame
    {
        /// <summary>
        /// Owning stroke; its flags steer UpdatePoints, and its owner part is notified after edits
        /// and supplies the positions used for fallback sources.
        /// </summary>
        public Stroke stroke;
        public int frameNo;

        /// <summary>
        /// Built from the global angle control's grid when the frame is constructed, so that window
        /// must exist by then; every key view index refers to this grid.
        /// </summary>
        public InterpolationGroup pointGroup = new InterpolationGroup(Program.window.angleControlPanel.angleControl.grid);
        /// <summary>
        /// Array form of splineCenters; the getter builds a new array of pairs on each call, so
        /// changing the array does not change the dictionary.
        /// </summary>
        public Pair<Orientation, Vector2>[] serializedSplineCenter
        {
            get { return splineCenters.Select(kvp => new Pair<Orientation, Vector2>(kvp.Key, kvp.Value)).ToArray(); }
            set
            {
                // The setter replaces the whole dictionary content; if an orientation appears
                // twice in the array, the later value wins.
                splineCenters.Clear();
                foreach (var p in value)
                {
                    // An infinite X stands for a center that has no value; it is left out so the
                    // dictionary holds only real, finite centers.
                    if (double.IsInfinity(p.b.X))
                        continue;
                    else
                        splineCenters[p.a] = p.b;
                }
            }
        }
        /// <summary>
        /// One entry per grid index, holding that view's colored hints; SetHint keeps at most one
        /// hint per color in each entry.
        /// </summary>
        public List<HintView> hintViews = new List<HintView>();
        // splineCenters contains centers of all hand-drawn splines, including the "base" shape of the symmetry group.
        // Transformed splines are not stored. They are only generated dynamically.
        // Optional attribute.
        public Dictionary<Orientation, Vector2> splineCenters = new Dictionary<Orientation, Vector2>();
        /// <summary>
        /// Estimated 3D point nearest to all center lines, set only by Update3DPosition.
        /// </summary>
        public Vector3 goal3DPosition = Vector3.ZERO;

        /// <summary>
        /// Adds or replaces this color's hint at the view for index, creating the view on first
        /// use; the position is kept as given and matched to a vertex only in GetHints.
        /// </summary>
        public void SetHint(Point2 index, int color, Vector2 position)
        {
            var view = hintViews.FirstOrDefault(h => h.index == index);
            if (view == null)
            {
                view = new HintView();
                view.index = index;
                hintViews.Add(view);
            }

            view.hints.RemoveAll(h => h.color == color);
            var hint = new Hint();
            hint.color = color;
            hint.position = position;
            view.hints.Add(hint);
        }

        /// <summary>
        /// Removes this color's hint; an unknown index does nothing, and a view left with no hints
        /// stays in hintViews.
        /// </summary>
        public void RemoveHint(Point2 index, int color)
        {
            var view = hintViews.FirstOrDefault(h => h.index == index);
            if (view != null)
            {
                view.hints.RemoveAll(h => h.color == color);
            }
        }

        /// <summary>
        /// Treats each stored center as a line of sight and, starting from the origin, replaces the
        /// guess 100 times with the average of its nearest points on all lines. A fixed point of
        /// this step is where the summed squared distances to the lines are least. With a single
        /// center, the first step lands on the foot of the perpendicular from the origin to that
        /// line and stays there.
        /// </summary>
        public void Update3DPosition()
        {
            Vector3 lastCenter = Vector3.ZERO;
            for (int numIters = 0; numIters < 100; ++numIters)
            {
                var intersectionPts = new List<Vector3>();
                foreach (var pair in splineCenters)
                {
                    var centerView = pair.Key;
                    // For a rotation matrix the transpose is its inverse, so this orientation
                    // takes view-plane coordinates back to world space.
                    var orientation = new Orientation(centerView.MatrixForm.Transpose);
                    // The 2D center is lifted to depth 0 in the view, and the line runs along that
                    // orientation's Z axis, so it covers every depth the drawn center could have.
                    var line = new Line(orientation.MatrixForm * new Vector3(pair.Value,0), orientation.Z);
                    intersectionPts.Add(line.NearestPointOnLine(lastCenter));
                }
                lastCenter = Vector3.ZERO;
                foreach (var p in intersectionPts)
                    lastCenter += p;
                lastCenter /= intersectionPts.Count;
            }
            goal3DPosition = lastCenter;
        }

        /// <summary>
        /// Depth of the goal point along the given view's Z axis, found by rotating the point into
        /// that view's frame.
        /// </summary>
        public double GetGoal3DDepth(Orientation orientation)
        {
            return (orientation.MatrixForm * goal3DPosition).Z;
        }

        /// <summary>
        /// Rebuilds every derived key view in three passes: rotated copies along the top and bottom
        /// rows, then mirrors of row 0 front to back and of the bottom row to the top, then the top
        /// and bottom rows again from whatever the mirrors added, with a fallback source for a row
        /// that is still empty. Each creation is skipped where an index already has a point, so a
        /// drawn view is never replaced, and earlier passes take precedence over later ones.
        /// </summary>
        public void UpdatePoints()
        {
            // remove all derived points.
            pointGroup.ClearDerivedPoints();

            // Find the two symmetries.
            // First symmetry: Map points from top to bottom
            // Second symmetry: Map points from front to back
            int[] zSymmetryIndices = new int[] {pointGroup.parentGrid.Min.Y, pointGroup.parentGrid.Max.Y};
            // Maps a row index to its source, with the spline in a and the orientation in b; c is
            // not used. A null a marks a row with no source.
            var zSymmetryPointDict = new Dictionary<int, Triple<Spline, Orientation, Vector2>>();

            ////////////////////////////////////////////////////////////////////////////////
            if (stroke.rotateTopAndBottom)
            {
                foreach (var idx in zSymmetryIndices)
                {
                    // The first point found in the row becomes the source for the whole row.
                    var pt = pointGroup.points.FirstOrDefault(p => p.index.Y == idx);
                    if (pt != null)
                    {
                        zSymmetryPointDict[idx] = new Triple<Spline, Orientation, Vector2>();
                        zSymmetryPointDict[idx].a = pt.spline;
                        zSymmetryPointDict[idx].b = pt.Orientation;
                    }
                    else
                    {
                        zSymmetryPointDict[idx] = new Triple<Spline, Orientation, Vector2>();
                        zSymmetryPointDict[idx].a = null;
                    }
                }

                foreach (var zEnd in zSymmetryIndices)
                {
                    if (zSymmetryPointDict[zEnd].a != null)
                    {
                        for (int X = pointGroup.parentGrid.Min.X; X <= pointGroup.parentGrid.Max.X; ++X)
                        {
                            var index = new Point2(X, zEnd);
                            if (!pointGroup.points.Any(p => p.index == index))
                            {
                                var derivedPt = pointGroup.CreatePoint(index);
                                var newOrientation = derivedPt.Orientation;
                                // The copy is turned in the view plane by the difference in Y
                                // rotation between the target and source views; on the Min.Y row
                                // the sign is flipped, so the two ends turn in opposite senses.
                                var angleDelta = newOrientation.RotationAngles.Y - zSymmetryPointDict[zEnd].b.RotationAngles.Y;
                                if (zEnd == zSymmetryIndices[0])
                                    angleDelta = -angleDelta;
                                var spline = new Spline(zSymmetryPointDict[zEnd].a);
                                spline.ApplyTransformation(Matrix2x2.RotationMatrix(angleDelta));
                                derivedPt.spline = spline;

                                // Required attribute for game/simulator. Just a redundant way of saying whether this is a split view or a key view.
                                derivedPt.type = KeyView.Type.Derived;
                                derivedPt.sourceOrienationForDerivedPoint = zSymmetryPointDict[zEnd].b;
                            }
                        }
                    }
                }
            }
            ////////////////////////////////////////////////////////////////////////////////
            // Second pass. Map points from front to back symmetries.
            {
                if (stroke.mirrorFrontToBack)
                {
                    // Iterates a snapshot because CreatePoint adds to pointGroup.points; points
                    // made in the first pass are included and can be mirrored as well.
                    var newPts = new List<KeyView>(pointGroup.points);
                    foreach (var pt in newPts)
                    {
                        if (pt.index.Y == 0)
                        {
                            // Shifts X by Max.X and wraps it by the span. With Min.X -4 and Max.X
                            // 4, X 2 gives 6, which wraps to -2; X -4 gives 0; X 0 gives 4.
                            var mirrorIndex = new Point2(pt.index.X + pointGroup.parentGrid.Max.X, 0);
                            if (mirrorIndex.X > pointGroup.parentGrid.Max.X)
                                mirrorIndex.X -= pointGroup.parentGrid.Max.X - pointGroup.parentGrid.Min.X;
                            if (!pointGroup.points.Any(pt1 => pt1.index == mirrorIndex))
                            {
                                var derivedPt = pointGroup.CreatePoint(mirrorIndex);
                                var spline = new Spline(pt.spline);
                                // Flips the spline left to right.
                                spline.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
                                derivedPt.spline = spline;

                                // Required attribute for game/simulator. Just a redundant way of saying whether this is a split view or a key view.
                                derivedPt.type = KeyView.Type.Derived;
                                derivedPt.sourceOrienationForDerivedPoint = pt.Orientation;
                            }

                            // A target on Max.X is also copied to Min.X, so with the grid above, X
                            // 0 fills both column 4 and column -4.
                            if (mirrorIndex.X == pointGroup.parentGrid.Max.X)
                            {
                                mirrorIndex.X = pointGroup.parentGrid.Min.X;
                                if (!pointGroup.points.Any(pt1 => pt1.index == mirrorIndex))
                                {
                                    var derivedPt = pointGroup.CreatePoint(mirrorIndex);
                                    var spline = new Spline(pt.spline);
                                    spline.ApplyTransformation(Matrix2x2.ScaleMatrix(-1, 1));
                                    derivedPt.spline = spline;

                                    // Required attribute for game/simulator. Just a redundant way of saying whether this is a split view or a key view.
                                    derivedPt.type = KeyView.Type.Derived;
                                    derivedPt.sourceOrienationForDerivedPoint = pt.Orientation;
                                }
                            }
                        }
                    }
                }

                if (stroke.mirrorBottomToTop)
                {
                    // Another snapshot, taken after the front-to-back pass, so points that pass
                    // added on the Min.Y row are mirrored too.
                    var newPts = new List<KeyView>(pointGroup.points);
                    foreach (var pt in newPts)
                    {
                        if (pt.index.Y == pointGroup.parentGrid.Min.Y)
                        {
                            // The target row is the negated Y, so Min.Y -2 maps to row 2; the
                            // spline is flipped top to bottom.
                            var mirrorIndex = new Point2(pt.index.X, -pt.index.Y);
                            if (!pointGroup.points.Any(pt1 => pt1.index == mirrorIndex))
                            {
                                var derivedPt = pointGroup.CreatePoint(mirrorIndex);
                                var spline = new Spline(pt.spline);
                                spline.ApplyTransformation(Matrix2x2.ScaleMatrix(1, -1));
                                derivedPt.spline = spline;

                                // Required attribute for game/simulator. Just a redundant way of saying whether this is a split view or a key view.
                                derivedPt.type = KeyView.Type.Derived;
                                derivedPt.sourceOrienationForDerivedPoint = pt.Orientation;
                            }
                        }
                    }
                }
            }

            ////////////////////////////////////////////////////////////////////////////////
            // Third pass. Create fourth derived shape. Derived from mixture of two symmetries, and possibly eighth derived shape.
            {
                if (stroke.rotateTopAndBottom)
                {
                    // Sources are looked up again because the mirror passes may have filled a top
                    // or bottom row that the first pass found empty.
                    zSymmetryIndices = new int[]  { pointGroup.parentGrid.Min.Y, pointGroup.parentGrid.Max.Y };
                    zSymmetryPointDict = new Dictionary<int, Triple<Spline, Orientation, Vector2>>();

                    foreach (var idx in zSymmetryIndices)
                    {
                        var pt = pointGroup.points.FirstOrDefault(p => p.index.Y == idx);
                        if (pt != null)
                        {
                            zSymmetryPointDict[idx] = new Triple<Spline, Orientation, Vector2>();
                            zSymmetryPointDict[idx].a = pt.spline;
                            zSymmetryPointDict[idx].b = pt.Orientation;
                        }
                        else
                        {
                            // A fallback source is made only when there is a primary view.
                            // Otherwise the entry stays unset, and the check in the loop below throws
                            // KeyNotFoundException for that row.
                            if (pointGroup.points.Count(p => p.type == KeyView.Type.Primary) > 0)
                            {
                                var index = new Point2(0, idx);
                                var newOrientation = Program.window.angleControlPanel.angleControl.grid.GetOrientationAtIndex(index);
                                // Picks the primary view nearest, by squared index distance, to
                                // column 0 of the empty row.
                                var repPt = pointGroup.points.Where(p => p.type == KeyView.Type.Primary).ArgMin(p => p.index.Vector2.DistanceSq(index.Vector2));
                                zSymmetryPointDict[idx] = new Triple<Spline, Orientation, Vector2>();
                                zSymmetryPointDict[idx].a = new Spline(repPt.spline);
                                zSymmetryPointDict[idx].b = newOrientation;
                                // The copied spline is moved by the change in the owner part's
                                // position between the chosen view's orientation and the new one,
                                // so its placement follows the part.
                                zSymmetryPointDict[idx].a.ApplyTransformation(Matrix4x4.TranslationMatrix(new Vector3(stroke.OwnerPart.GetPosition(newOrientation) - stroke.OwnerPart.GetPosition(repPt.Orientation), 0)));
                            }
                        }
                    }
                    // Same row filling as the first pass, now using the refreshed sources.
                    foreach (var zEnd in zSymmetryIndices)
                    {
                        if (zSymmetryPointDict[zEnd].a != null)
                        {
                            for (int X = pointGroup.parentGrid.Min.X; X <= pointGroup.parentGrid.Max.X; ++X)
                            {
                                var index = new Point2(X, zEnd);
                                if (!pointGroup.points.Any(p => p.index == index))
                                {
                                    var derivedPt = pointGroup.CreatePoint(index);
                                    var newOrientation = derivedPt.Orientation;
                                    var angleDelta = newOrientation.RotationAngles.Y - zSymmetryPointDict[zEnd].b.RotationAngles.Y;
                                    if (zEnd == zSymmetryIndices[0])
                                        angleDelta = -angleDelta;
                                    var spline = new Spline(zSymmetryPointDict[zEnd].a);
                                    spline.ApplyTransformation(Matrix2x2.RotationMatrix(angleDelta));
                                    derivedPt.spline = spline;

                                    // Required attribute for game/simulator. Just a redundant way of saying whether this is a split view or a key view.
                                    derivedPt.type = KeyView.Type.Derived;
                                    derivedPt.sourceOrienationForDerivedPoint = zSymmetryPointDict[zEnd].b;
                                }
                            }
                        }
                    }
                }
            }

            ////////////////////////////////////////////////////////////////////////////////
            pointGroup.UpdateTriangulation();
        }

        /// <summary>
        /// Removes the primary view at orientation and rederives the others. A derived view is
        /// refused with a message; removing the only primary view deletes the whole frame from the
        /// stroke instead.
        /// </summary>
        public void DeletePose(Orientation orientation)
        {
            var point = pointGroup.FindPoint(orientation);
            if (point != null)
            {
                if (point.type == KeyView.Type.Derived) { System.Windows.Forms.MessageBox.Show("Cannot delete derived key view.", "Error"); return; }
                else if (pointGroup.points.Where(p => p.type == KeyView.Type.Primary).Count() == 1)
                {
                    // If this is the LAST point in this frame.
                    stroke.DeleteFrame(this);
                }
                else
                {
                    // The center is removed too, so Update3DPosition no longer uses the removed
                    // view's line. The two rebuilds read separate state and both run before the
                    // owner part is notified.
                    pointGroup.RemovePoint(point);
                    splineCenters.Remove(orientation);
                    UpdatePoints();
                    Update3DPosition();

                    stroke.OwnerPart.OnStrokeUpdate(stroke);
                }
                return;
            }
            System.Windows.Forms.MessageBox.Show("No interpolation point defined at this orientation. Deleting a point is meant only to delete one interpolation point, not the whole stroke.", "Error");
        }

        /// <summary>
        /// Stores a drawn spline as the view at orientation; a null spline means erase and is
        /// passed to DeletePose.
        /// </summary>
        public void ReceiveSpline(Spline spline, Orientation orientation)
        {
            var point = pointGroup.FindPoint(orientation);
            // if spline is null, delete the existing point
            if (spline == null)
            {
                if (point != null) DeletePose(orientation);
                return;
            }
            // The bounding-box center becomes this view's entry for Update3DPosition and replaces
            // any earlier one.
            var centerOfSpline = spline.CalculateCenterOfBoundingBox();
            splineCenters[orientation] = centerOfSpline;
            // if the point doesn't exist, create a new point
            if (point == null)
            {
                point = pointGroup.CreatePoint(orientation);
                point.spline = spline;
            }
            // if the point is a derived point, delete it, make a new primary point with this spline
            else if (point.type == KeyView.Type.Derived)
            {
                // The derived point is replaced by a newly created one, so the drawn spline gets
                // the type CreatePoint gives rather than staying marked Derived.
                pointGroup.RemovePoint(point);
                point = pointGroup.CreatePoint(orientation);
                point.spline = spline;
            }
            // else, change the spline from the argument into the spline of the point we found
            else
            {
                point.spline = spline;
            }
            // Both rebuilds finish before OnStrokeUpdate, so the owner part sees the new points
            // and goal.
            Update3DPosition();
            UpdatePoints();

            stroke.OwnerPart.OnStrokeUpdate(stroke);
        }

        /// <summary>
        /// Returns only the polygon of the interpolation at orientation and drops its hints.
        /// </summary>
        public Polygon GeneratePolygonAtOrientation(Orientation orientation, Billboard billboard)
        {
            var method = pointGroup.GetInterpolationMethod(orientation);
            return PerformInterpolation(method, billboard).poly;
        }

        public PolygonWithHints GeneratePolygonWithHintsAtOrientation(Orientation orientation, Billboard billboard)
        {
            var method = pointGroup.GetInterpolationMethod(orientation);
            return PerformInterpolation(method, billboard);
        }

        /// <summary>
        /// Interpolates at orientation as if the view there were not drawn. A copy of the group
        /// leaves out the point at orientation and every derived point made from it, and is then
        /// triangulated on its own.
        /// </summary>
        public Polygon GenerateHintPolygonAtOrientation(Orientation orientation, Billboard billboard)
        {
            var filteredGroup = new InterpolationGroup();
            filteredGroup.onlySegments = pointGroup.onlySegments;
            filteredGroup.parentGrid = pointGroup.parentGrid;
            filteredGroup.separatePositiveAndNegativeY = pointGroup.separatePositiveAndNegativeY;
            foreach (var pt in pointGroup.points)
            {
                if (pt.Orientation != orientation)
                {
                    // Primary points at other orientations are always kept; derived points are
                    // kept only when their source is another view.
                    if (pt.type == KeyView.Type.Primary || pt.sourceOrienationForDerivedPoint != orientation)
                    {
                        var newPoint = new KeyView();
                        newPoint.spline = new Spline(pt.spline);
                        newPoint.index = pt.index;
                        newPoint.parentGrid = pt.parentGrid;
                        newPoint.type = pt.type;
                        filteredGroup.points.Add(newPoint);
                    }
                }
            }
            // With no primary point left there is nothing to interpolate from, so the result is
            // null.
            if (filteredGroup.points.Count(p => p.type == KeyView.Type.Primary) == 0) return null;
            filteredGroup.UpdateTriangulation();
            var method = filteredGroup.GetInterpolationMethod(orientation);
            // PerformInterpolation looks polygons up by index in pointGroup, not in the filtered
            // copy; the kept copies share those indices and their splines, so the shapes agree.
            return PerformInterpolation(method, billboard).poly;
        }

        /// <summary>
        /// Turns the stored hint positions of the view at pos into vertex indices of that view's
        /// smooth polygon, each hint going to the vertex closest to its position. When there is no
        /// view or no smooth polygon, the result is an empty list.
        /// </summary>
        public List<PolygonWithHints.HintInfo> GetHints(Point2 pos)
        {
            var view = hintViews.FirstOrDefault(h => h.index == pos);
            var poly = pointGroup.FindPoint(pos).spline.SmoothPolygon;
            if (view == null || poly == null) return new List<PolygonWithHints.HintInfo>();
            var list = new List<PolygonWithHints.HintInfo>();
            
            foreach (var h in view.hints)
            {
                var hint = new PolygonWithHints.HintInfo();
                hint.color = h.color;
                hint.index = poly.FindClosestVertex(h.position).index;
                list.Add(hint);
            }
            return list;
        }

        /// <summary>
        /// Unshifted counterpart of GetShiftedPolygonWithHints, in the spline's own coordinates.
        /// </summary>
        public PolygonWithHints GetPolygonWithHints(Point2 index)
        {
            var poly = new PolygonWithHints();
            poly.poly = new Polygon(pointGroup.FindPoint(index).spline.SmoothPolygon);
            poly.hints = GetHints(index);
            return poly;
        }

        // Modifies the polygon. Fine since it's a localized result which is discarded anyway
        public PolygonWithHints GetShiftedPolygonWithHints(Point2 index, Billboard billboard)
        {
            var poly = new PolygonWithHints();
            var pt = pointGroup.FindPoint(index);
            poly.poly = new Polygon(pt.spline.SmoothPolygon);
            // Moves the polygon so that the billboard's position at this view becomes the origin,
            // which puts all key views in one frame before blending; hint vertex indices are not
            // affected.
            poly.poly.Translate(-billboard.GetPosition(pt.Orientation));
            poly.hints = GetHints(index);
            return poly;
        }

        /// <summary>
        /// Blends the key views chosen by method: a point uses one view, and a segment blends its
        /// two end views by the fraction along it.
        /// </summary>
        public PolygonWithHints PerformInterpolation(InterpolationGroup.InterpolationMethod method, Billboard billboard)
        {
            if (method.type == InterpolationGroup.InterpolationMethodType.Point)
            {
                return GetShiftedPolygonWithHints(method.point, billboard);
            }
            else if (method.type == InterpolationGroup.InterpolationMethodType.Segment)
            {
                var p1 = GetShiftedPolygonWithHints(method.segment.a.Point2, billboard);
                var p2 = GetShiftedPolygonWithHints(method.segment.b.Point2, billboard);
                return GenericPolygonInterpolator.InterpolatePolygons(p1, p2, method.segment.GetFraction(method.interpPos));
            }
            else
            {
                // A triangle is blended in two steps: first the first two vertices, using the
                // second's share of their combined weight, then that result with the third vertex
                // by its own weight. With bary (0.5, 0.3, 0.2), the sum is 0.8, the first blend
                // uses 0.375 and the second uses 0.2.
                var bary = method.triangle.TriToBarycentricCoordinates(method.interpPos);

                var p1 = GetShiftedPolygonWithHints(method.triangle.vertices[0].pos.Point2, billboard);
                var p2 = GetShiftedPolygonWithHints(method.triangle.vertices[1].pos.Point2, billboard);
                var p3 = GetShiftedPolygonWithHints(method.triangle.vertices[2].pos.Point2, billboard);


                Vector3 barycentricCoordinates = new Vector3(bary.X, bary.Y, 0);
                // Normalize in case that we are on the border but in the smoothening function.
                double sum = barycentricCoordinates.X + barycentricCoordinates.Y;
                barycentricCoordinates = barycentricCoordinates / sum;
                var result1 = GenericPolygonInterpolator.InterpolatePolygons(p1, p2, barycentricCoordinates.Y);
                return GenericPolygonInterpolator.InterpolatePolygons(result1, p3, bary.Z);
            }
        }

        /// <summary>
        /// Returns a copy of a key view's spline only when orientation falls on a grid node that
        /// has a point, meaning the fractional index lies within 0.01 of index.Point2 (squared
        /// distance below 0.0001). Any other orientation gives null, with no interpolation.
        /// </summary>
        public Spline GetSplineAtOrientation(Orientation orientation)
        {
            var index = Program.window.angleControlPanel.angleControl.grid.GetFractionalIndexAtOrientation(orientation);
            if (index.DistanceSq(index.Point2.Vector2) < 0.0001 && pointGroup.points.Any(p => p.index == index.Point2))
                return new Spline(pointGroup.FindPoint(orientation).spline);
            
            return null;
        }
    }
}
