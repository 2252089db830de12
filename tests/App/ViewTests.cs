/*
 * Exercises the angle-control panel and the stroke panel: interpolation between key views,
 * mirroring, hysteresis cells, visibility and overlap polygons, z-order and shape expressions.
 * Strokes are drawn with App.DrawClosed at the grid's current index. Panel controls are set
 * directly, and the grid widget receives mouse events raised through reflection, because its
 * handlers are protected. Several tests check that a polygon tool left unfinished is undone when
 * the selection changes, and that the panel then shows the new selection's settings.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MelsaTor;
using PhysicsTestbed;
using Xunit;
using Orientation = MelsaTor.Orientation;

namespace Tests
{
    [Collection("App")]
    public class ViewTests
    {
        public ViewTests() { App.Reset(); }

        static MainWindow W { get { return App.Window; } }
        static AngleControlPanel Panel { get { return W.angleControlPanel; } }

        // A press on the orientation grid at grid coordinates x, y (dragged through any further pairs).
        static void GridClick(params double[] xy)
        {
            AngleControl g = App.Grid;
            // Maps grid coordinates to rounded pixel positions, with y flipped as on screen.
            Func<int, MouseEventArgs> at = i => new MouseEventArgs(MouseButtons.Left, 1,
                (int)Math.Round(g.ScreenOrigin.X + xy[i] * g.Spacing.X), (int)Math.Round(g.ScreenOrigin.Y - xy[i + 1] * g.Spacing.Y), 0);
            // OnMouseDown, OnMouseMove and OnMouseUp are protected members of Control, so they are
            // reached through reflection.
            Action<string, MouseEventArgs> raise = (name, e) => typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(g, new object[] { e });
            raise("OnMouseDown", at(0));
            for (int i = 2; i < xy.Length; i += 2)
                raise("OnMouseMove", at(i));
            // The release uses the last pair. With a single pair there is no move, and the press
            // and release fall on the same point.
            raise("OnMouseUp", at(xy.Length - 2));
        }

        static void ClickPolygon()
        {
            // The corners of the rectangle x 2..8, y -2..2, followed by the first corner again to
            // close it. Index (5, 0) lies inside, and (0, 0) and the origin side of the grid lie
            // outside.
            int[] xy = { 2, 2, 8, 2, 8, -2, 2, -2, 2, 2 };
            for (int i = 0; i < xy.Length; i += 2)
                GridClick(xy[i], xy[i + 1]);
        }

        static Stroke New(double x, double y, string name)
        {
            // Clears the selection first, because a square drawn while a stroke is selected
            // becomes a key view of that stroke rather than a new stroke.
            W.SelectedStrokes.Clear();
            Stroke s = App.DrawClosed(App.Square(x, y, 100));
            W.strokePanel.nameTextBox.Text = name;
            return s;
        }

        [Fact]
        public void StrokeDrawnAtTwoIndicesIsInterpolatedBetween()
        {
            Stroke stroke = App.DrawClosed(App.Square(0, 0, 100));
            App.Grid.SelectIndex(new Vector2(10, 0));
            App.DrawClosed(App.Square(0, 0, 200));
            // Index 5 lies halfway between the two key views, at 0 and 10, so the shown width must
            // fall between the two sizes of 100 and 200.
            App.Grid.SelectIndex(new Vector2(5, 0));
            Assert.False(App.Instance(stroke).primary);
            double width = App.Instance(stroke).poly.contours[0].FindBoundingBox().Side.X;
            Assert.InRange(width, 110, 190);

            // The walk between two outlines pairs each point once: a closed one does not repeat
            // its start, an open one its end.
            foreach (bool closed in new[] { true, false })
            {
                var walk = new GenericPolygonInterpolator.PolygonVertexCorrespondence {
                    a = new PolygonWithHints { poly = GeometryTests.Make(closed, 100, 100, 200, 100, 200, 200, 100, 200) },
                    b = new PolygonWithHints { poly = GeometryTests.Make(closed, 200, 200, 400, 200, 400, 400, 200, 400) } };
                // Closed outlines are walked from vertex 0 around and back to 0, and open ones
                // from vertex 0 to vertex 3. At weight 0.5 each corner lies midway, for example
                // (100 + 200) / 2 = 150 and (200 + 400) / 2 = 300, which gives the square at 150
                // with side 150.
                walk.AddLinearCorrespondence(0, 0, closed ? 0 : 3, closed ? 0 : 3, 1, 1, !closed);
                Assert.Equal(App.Square(150, 150, 150), walk.PolygonAtWeight(0.5).vertices.Select(v => v.pos));
            }

            // A center marked infinite has no value and adds no viewing line to the 3D position.
            StrokeFrame frame = stroke.frames[0];
            frame.serializedSplineCenter = new[] { new Pair<Orientation, Vector2>(Orientation.IDENTITY, new Vector2(10, 20)),
                new Pair<Orientation, Vector2>(new Orientation(Matrix4x4.RotationMatrixY(Math.PI / 2)), new Vector2(double.PositiveInfinity, 0)) };
            frame.Update3DPosition();
            Assert.True(frame.goal3DPosition.Distance(new Vector3(10, 20, 0)) < 1e-9);
        }

        [Fact]
        public void MirrorOptionsDeriveKeyViewsAndDeleteKeyViewRemovesThemToTheStroke()
        {
            Stroke stroke = App.DrawClosed(App.Square(0, 0, 100));
            InterpolationGroup g = stroke.FindFrame(0).pointGroup;
            // Index (20, 0) is the mirror of the front view (0, 0), and its handles are the front
            // handles with x negated.
            KeyView back = g.FindPoint(new Point2(20, 0));
            Assert.Equal(KeyView.Type.Derived, back.type);
            Assert.Equal(-g.FindPoint(new Point2(0, 0)).spline.handles[1].position.X, back.spline.handles[1].position.X, 6);
            Assert.Equal(KeyView.Type.Derived, g.FindPoint(new Point2(3, 5)).type);
            // With front-to-back mirroring turned off, the derived back view is no longer
            // produced.
            W.strokePanel.mirrorFrontToBackCheckBox.Checked = false;
            Assert.Null(g.FindPoint(new Point2(20, 0)));

            App.Grid.SelectIndex(new Vector2(10, 0));
            App.DrawClosed(App.Square(0, 0, 200));
            Assert.Equal(KeyView.Type.Primary, g.FindPoint(new Point2(10, 0)).type);
            // Deletes the key view at the current index (10, 0). Deleting the one at (0, 0)
            // afterwards removes the stroke, together with its selection.
            W.strokePanel.deleteKeyViewButton.PerformClick();
            Assert.Null(g.FindPoint(new Point2(10, 0)));
            App.Grid.SelectIndex(Vector2.ZERO);
            W.strokePanel.deleteKeyViewButton.PerformClick();
            Assert.Empty(W.AllStrokes);
            Assert.Empty(W.SelectedStrokes);
        }

        [Fact]
        public void HysteresisCellsTakeTheShapeAtTheirNearestEdge()
        {
            Stroke stroke = App.DrawClosed(App.Square(0, 0, 100));
            App.Grid.SelectIndex(new Vector2(10, 0));
            App.DrawClosed(App.Square(0, 0, 200));
            Func<double> area = () => GeometryTests.Area(App.Instance(stroke).poly);
            // The view shows the shape at the given edge point of the picked orientation.
            Action<Func<Vector2, Vector2>> shapeAt = edgePoint =>
            {
                double shown = area();
                App.Grid.SelectIndex(edgePoint(App.Grid.currentIndex));
                Assert.Equal(area(), shown, 6);
            };

            // Ctrl picks the point between indices where the press lands.
            Panel.toggleHysteresisCheckBox.Checked = true;
            App.Hold(Keys.ControlKey, true);
            try
            {
                // A Ctrl drag from (6.5, 0.5) to (5.3, 0.5) marks the two cells it passes, in
                // order.
                GridClick(6.5, 0.5, 5.3, 0.5);
                Assert.Equal(new[] { new Point2(6, 1), new Point2(5, 1) }, stroke.hysteresisBlocks);
                double marked = area();
                // Clicks at the same point change no angle; the view follows each mark at once.
                GridClick(5.3, 0.5);
                Assert.Equal(new[] { new Point2(6, 1) }, stroke.hysteresisBlocks);
                Assert.True(area() > marked * 1.01);
                GridClick(5.3, 0.5);
                Assert.Equal(marked, area(), 6);
                // Marked again, the cell shows the shape at its x = 5 edge.
                shapeAt(i => new Vector2(5, i.Y));

                // On the half grid a cell's mirror lies across x = 0, so (0.3, 0.6) goes to the top edge.
                GridClick(0.3, 0.6);
                shapeAt(i => new Vector2(i.X, 1));
            }
            finally { App.Hold(Keys.ControlKey, false); }
            Panel.toggleHysteresisCheckBox.Checked = false;
        }

        [Fact]
        public void ToggleVisibilityPolygonHidesTheStrokeInsideAndDefaultInvisibleFlipsIt()
        {
            Stroke stroke = App.DrawClosed(App.Square(0, 0, 100));
            Panel.addVisibilityPolygonCheckBox.Checked = true;
            ClickPolygon();
            // Closing the polygon switches the add tool off on its own.
            Assert.False(Panel.addVisibilityPolygonCheckBox.Checked);
            Assert.True(stroke.visibilityConstraint.togglePolygons.Single().contours[0].Closed);
            Func<double, bool> visibleAt = x => { App.Grid.SelectIndex(new Vector2(x, 0)); return App.Instance(stroke).visible; };
            Assert.False(visibleAt(5));
            Assert.True(visibleAt(0));

            Panel.controlsTabControl.SelectedTab = Panel.visibilityTabPage;
            Panel.defaultInvisibleRadioButton.Checked = true;
            Assert.False(visibleAt(0));
            Assert.True(visibleAt(5));
            Panel.defaultVisibleRadioButton.Checked = true;

            Panel.removeVisibilityPolygonCheckBox.Checked = true;
            // (8, -2) is a corner of the toggle polygon, so the click removes that polygon.
            GridClick(8, -2);
            Assert.Empty(stroke.visibilityConstraint.togglePolygons);

            // A new selection ends the tool, takes its unfinished polygon back and shows its default.
            Panel.defaultInvisibleRadioButton.Checked = true;
            Panel.addVisibilityPolygonCheckBox.Checked = true;
            GridClick(2, 2);
            // Making a new stroke changes the selection while the polygon has only one point.
            Stroke other = New(300, 0, "");
            Assert.False(Panel.addVisibilityPolygonCheckBox.Checked);
            Assert.Empty(stroke.visibilityConstraint.togglePolygons);
            // The tool is off by now, so this click adds nothing to the new stroke.
            GridClick(4, 4);
            Assert.Empty(other.visibilityConstraint.togglePolygons);
            Assert.True(Panel.defaultVisibleRadioButton.Checked);
            // Putting the first stroke back and refreshing shows its own default again, invisible.
            W.SelectedStrokes[0] = stroke;
            W.UpdateSelectedStrokes();
            Assert.True(Panel.defaultInvisibleRadioButton.Checked);
        }

        [Fact]
        public void OverlapDefaultAndOverPolygonOrderTwoStrokes()
        {
            // The two squares overlap. After New, b is the one selected, and adding a makes the
            // pair that the overlap controls act on.
            Stroke a = New(0, 0, ""), b = New(0, 50, "");
            W.SelectedStrokes.Add(a);
            W.UpdateSelectedStrokes();
            Func<double, Stroke[]> orderAt = x => W.SortByDepth(W.AllStrokes, new Vector2(x, 0)).ToArray();
            Assert.Equal(new[] { a, b }, orderAt(5));

            Panel.controlsTabControl.SelectedTab = Panel.overlapTabPage;
            Panel.overlapDefaultUnderRadioButton.Checked = true;
            Assert.Equal(new[] { b, a }, orderAt(5));
            Panel.addOverPolygonCheckBox.Checked = true;
            ClickPolygon();
            Assert.Equal(new[] { a, b }, orderAt(5));
            // (0, 0) lies outside the over polygon, so the under default still orders that point.
            Assert.Equal(new[] { b, a }, orderAt(0));
            Panel.addUnderPolygonCheckBox.Checked = true;
            ClickPolygon();
            Assert.Equal(new[] { b, a }, orderAt(5)); // in both polygons: the default decides

            // Another pair ends the tool, takes its unfinished polygon back and shows its own default.
            Panel.addOverPolygonCheckBox.Checked = true;
            GridClick(2, 2);
            New(200, 0, "");
            W.SelectedStrokes.Add(a);
            W.UpdateSelectedStrokes();
            Assert.False(Panel.addOverPolygonCheckBox.Checked);
            // Only the finished over polygon is kept, in one constraint over the pair; the single
            // point of the unfinished one is dropped.
            Assert.Single(Assert.Single(a.overlapConstraints.Concat(b.overlapConstraints)).overPolygons);
            Assert.True(Panel.overlapDefault3DRadioButton.Checked);
            // Selection is now [b, a] again, so the panel shows that pair's under default.
            W.SelectedStrokes[0] = b;
            W.UpdateSelectedStrokes();
            Assert.True(Panel.overlapDefaultUnderRadioButton.Checked);
        }

        [Fact]
        public void StrokePropertiesShapeZOrderAndDelete()
        {
            Stroke a = New(0, 0, "a"), y = New(60, 0, "y"), z = New(120, 0, "z");
            W.strokePanel.sameZOrderTextBox.Text = "a";
            var order = W.SortByDepth(W.AllStrokes, new Vector2(5, 0));
            // With its same-z-order leader set to "a", z sorts directly after a.
            Assert.Equal(order.IndexOf(a) + 1, order.IndexOf(z));

            double whole = GeometryTests.Area(App.Instance(z).csgPolygon);
            W.strokePanel.shapeCSGTextBox.Text = "z - y";
            // Cutting y out of z removes part of z but not most of it, so the area stays between a
            // quarter and 90% of the whole.
            Assert.InRange(GeometryTests.Area(App.Instance(z).csgPolygon), whole / 4, whole * 0.9);

            W.SelectedStrokes.Add(a);
            // The selection is [z, a], so both strokes are deleted and only y remains.
            W.strokePanel.deleteStrokeButton.PerformClick();
            Assert.Equal(new[] { y }, W.AllStrokes);
            Assert.Empty(W.SelectedStrokes);
        }

        [Fact]
        public void ShapeExpressionOperatorsChainLeftAndBadOnesFallBack()
        {
            Stroke a = New(0, 0, "a");
            New(50, 50, "b");
            W.SelectedStrokes[0] = a;
            W.UpdateSelectedStrokes();
            Func<string, double> area = e => { W.strokePanel.shapeCSGTextBox.Text = e; return GeometryTests.Area(App.Instance(a).csgPolygon); };
            // a and b overlap in one quarter. The empty expression gives a's full area, cut is a
            // less that quarter, and union is the two squares combined.
            double whole = area(""), cut = area("a - b"), union = area("a U b"), tol = whole / 1000;
            Assert.InRange(cut, whole / 2, whole * 0.95);
            Assert.Equal(union, area("a+b"), 6);
            // "^" is the overlap, whose area is whole minus cut.
            Assert.InRange(area("a^b") - (whole - cut), -tol, tol);
            // "X" keeps what lies in only one square: union minus the overlap, that is union -
            // (whole - cut).
            Assert.InRange(area("a X b") - (union - whole + cut), -tol, tol);
            // Operators chain left, so (a - b) U b gives back the union.
            Assert.InRange(area("a - b U b") - union, -tol, tol);
            Assert.InRange(area("a-(b U b)") - cut, -tol, tol);
            // An unclosed parenthesis, an unknown name and an unknown operator each leave
            // csgPolygon as the same object as renderedPolygon.
            foreach (string bad in new[] { "a - (b", "a - zz", "a % b" })
            {
                W.strokePanel.shapeCSGTextBox.Text = bad;
                Assert.Same(App.Instance(a).renderedPolygon, App.Instance(a).csgPolygon);
            }
        }

        [Fact]
        public void SameZOrderPutsTheStrokeRightAfterItsLeaderAtEqualDepth()
        {
            Stroke a = New(0, 0, "a"), y = New(0, 0, "y"), z = New(0, 0, "z");
            z.sameZOrder = "a";
            // All three sit at the same depth, so z, led by a, goes right after it, ahead of y.
            Assert.Equal(new[] { a, z, y }, W.SortByDepth(W.AllStrokes, Vector2.ZERO));
        }
    }
}
