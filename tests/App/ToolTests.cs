/*
 * Drives the editor's drawing, pointer, handle, pan, zoom and grid tools through the view's input
 * handler and checks the resulting splines, selection and view state. Each test starts from
 * App.Reset and picks a tool by checking its radio button. App.Click takes world points, while
 * Drag takes screen pixels and replays the press, moves and release that a real mouse would send.
 * Handle positions are compared in spline order, so a test also catches handles that are added or
 * removed at the wrong place.
 */
using System.Linq;
using MelsaTor;
using PhysicsTestbed;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every class in the "App" collection shares the one App state, and xUnit runs tests in the
    /// same collection one at a time, so resets cannot race.
    /// </summary>
    [Collection("App")]
    public class ToolTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test.
        /// </summary>
        public ToolTests() { App.Reset(); }

        static Vector2 V(double x, double y) { return new Vector2(x, y); }

        /// <summary>
        /// Tools read the handler's screen-space mouse position, so world points must be mapped
        /// through the current view first.
        /// </summary>
        static Vector2 Screen(Vector2 world) { return App.ViewInput.WorldToScreen(world); }

        /// <summary>A left-button drag through the view's input handler, in screen pixels.</summary>
        static void Drag(Vector2 from, params Vector2[] moves)
        {
            // Each step mirrors a real mouse: the state is written first and the event is raised
            // afterwards, so handlers read a pressed button and an up-to-date position.
            InputHandler input = App.ViewInput;
            input.MousePos = from;
            input.LmbState = true;
            input.LmbDown.Invoke(input);
            foreach (Vector2 p in moves)
            {
                input.MousePos = p;
                input.MouseMove.Invoke(input);
            }
            input.LmbState = false;
            input.LmbUp.Invoke(input);
            // Clears the owner after the release, so each drag starts with no owner left over from
            // the last one.
            input.MouseOwner = null;
        }

        static void AssertHandles(Stroke stroke, params Vector2[] expected)
        {
            // Positions are read in handle order, so a handle inserted at the wrong index fails
            // even when the set of points is right.
            Vector2[] actual = App.Instance(stroke).spline.handles.Select(h => h.position).ToArray();
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
                Assert.True(actual[i].Distance(expected[i]) < 1e-6, "handle " + i + " at " + actual[i]);
        }

        [Fact]
        public void PenDrawsClosesInsertsAndRemovesHandles()
        {
            App.Window.toolsPanel.drawToolRadioButton.Checked = true;
            App.Click(V(0, 0));
            App.Click(V(100, 0));
            App.Click(V(100, 100));
            Stroke stroke = Assert.Single(App.Window.AllStrokes);
            Assert.False(App.Instance(stroke).spline.Closed);

            // (3, 3) is near the first handle, so the click closes the spline instead of adding a
            // fourth handle.
            App.Click(V(3, 3));
            Spline spline = App.Instance(stroke).spline;
            Assert.True(spline.Closed);
            AssertHandles(stroke, V(0, 0), V(100, 0), V(100, 100));

            // A point on the smoothed outline between the first two handles; clicking it inserts a
            // handle there, at index 1.
            Vector2 onOutline = spline.SmoothPolygon.contours[0].vertices[5].pos;
            App.Click(onOutline);
            AssertHandles(stroke, V(0, 0), onOutline, V(100, 0), V(100, 100));

            // A click on an existing handle removes it.
            App.Click(V(100, 0));
            AssertHandles(stroke, V(0, 0), onOutline, V(100, 100));
            // Removes the three remaining handles one by one; once the last is gone, the stroke
            // loses its frame at index 0 and drops out of the window.
            for (int n = 3; n > 0; n--)
                App.Click(App.Instance(stroke).spline.handles[0].position);
            Assert.Null(stroke.FindFrame(0));
            Assert.Empty(App.Window.AllStrokes);
        }

        [Fact]
        public void PenContinuesAnOpenSplineFromEitherEnd()
        {
            App.Window.toolsPanel.drawToolRadioButton.Checked = true;
            App.Click(V(0, 0));
            App.Click(V(100, 0));
            Stroke stroke = App.Window.SelectedStrokes.Single();
            // Leaving the pen ends the continuation; a click on an end handle starts it again there.
            App.Window.toolsPanel.pointerToolRadioButton.Checked = true;
            App.Window.toolsPanel.drawToolRadioButton.Checked = true;
            App.Click(V(0, 0));
            App.Click(V(0, -100));
            // Continuing from the start handle puts that end last, so the new point is appended
            // after (0,0).
            AssertHandles(stroke, V(100, 0), V(0, 0), V(0, -100));
            App.Window.toolsPanel.pointerToolRadioButton.Checked = true;
            App.Window.toolsPanel.drawToolRadioButton.Checked = true;
            App.Click(V(0, -100));
            App.Click(V(0, -200));
            AssertHandles(stroke, V(100, 0), V(0, 0), V(0, -100), V(0, -200));
            Assert.False(App.Instance(stroke).spline.Closed);
            Assert.Single(App.Window.AllStrokes);
        }

        [Fact]
        public void PointerSelectsClearsAndDragsStrokeOrHandle()
        {
            Stroke stroke = App.DrawClosed(App.Square(0, 0, 100));
            App.Window.toolsPanel.pointerToolRadioButton.Checked = true;
            App.Click(V(300, 300));
            Assert.Empty(App.Window.SelectedStrokes);

            // A vertex of the drawn outline, so the click lands on the stroke itself and not on
            // empty space.
            Vector2 edge = App.Instance(stroke).renderedPolygon.contours[0].vertices[5].pos;
            App.Click(edge);
            Assert.Equal(new[] { stroke }, App.Window.SelectedStrokes);

            // Two moves: each offset is the step since the previous move.
            Drag(Screen(edge), Screen(edge + V(10, 5)), Screen(edge + V(30, 20)));
            AssertHandles(stroke, App.Square(30, 20, 100));
            // After a drag, a modifier click that moves while pressed only changes the selection.
            App.Hold(System.Windows.Forms.Keys.ShiftKey, true);
            try { Drag(Screen(edge + V(30, 20)), Screen(edge + V(40, 20))); }
            finally { App.Hold(System.Windows.Forms.Keys.ShiftKey, false); }
            AssertHandles(stroke, App.Square(30, 20, 100));

            App.Window.toolsPanel.handlePointerRadioButton.Checked = true;
            // The press at (134, 20) falls near the top-right handle (130, 20) of the moved
            // square. The drag of (20, 10) carries that handle to (150, 30) and leaves the other
            // three where they were.
            Drag(Screen(V(134, 20)), Screen(V(144, 20)), Screen(V(154, 30)));
            AssertHandles(stroke, V(30, 20), V(150, 30), V(130, 120), V(30, 120));
        }

        [Fact]
        public void ChangeHandleTypeTogglesSharpAndSmooth()
        {
            Stroke stroke = App.DrawClosed(App.Square(0, 0, 100));
            App.Window.toolsPanel.changeHandleTypeToolRadioButton.Checked = true;
            // Measures the width of the rendered outline, which changes with how the corner at
            // handle 1 is drawn.
            System.Func<double> width = () => App.Instance(stroke).renderedPolygon.contours[0].FindBoundingBox().Side.X;
            double smoothWidth = width();

            // (103, 2) lies near the handle at (100, 0), so the click toggles that handle.
            App.Click(V(103, 2));
            Assert.Equal(Spline.SmoothingType.Sharp, App.Instance(stroke).spline.handles[1].smoothingType);
            Assert.NotEqual(smoothWidth, width(), 3);

            App.Click(V(103, 2));
            Assert.Equal(Spline.SmoothingType.Smooth, App.Instance(stroke).spline.handles[1].smoothingType);
            // Switching back to smooth must give the original outline again, to six digits.
            Assert.Equal(smoothWidth, width(), 6);
        }

        [Fact]
        public void PanDragsTheViewAndZoomClicksZoomAtThePoint()
        {
            ViewPanel view = App.Window.viewPanel;
            InputHandler input = App.ViewInput;
            view.Zoom = 2;
            App.Window.toolsPanel.panToolRadioButton.Checked = true;
            // The drag moves 20 pixels right and 10 up in total. At zoom 2 that is (10, -5) in
            // world units, and the center moves the opposite way in x with y flipped, giving (-10,
            // 5).
            Drag(V(100, 100), V(110, 100), V(120, 90));
            Assert.Equal(V(-10, 5), view.ScreenCenter);

            App.Window.toolsPanel.zoomToolRadioButton.Checked = true;
            // A left click recenters the view on the clicked point and multiplies the zoom by
            // ZoomStep.
            App.Click(V(40, 30));
            Assert.True(view.ScreenCenter.Distance(V(40, 30)) < 1e-9);
            Assert.Equal(2 * ViewPanel.ZoomStep, view.Zoom, 9);

            // A right click recenters in the same way but divides by ZoomStep, so the zoom goes
            // back to 2. Only the right-button events are raised here; RmbState is left unset.
            input.MousePos = Screen(V(-20, 10));
            input.RmbDown.Invoke(input);
            input.RmbUp.Invoke(input);
            input.MouseOwner = null;
            Assert.True(view.ScreenCenter.Distance(V(-20, 10)) < 1e-9);
            Assert.Equal(2, view.Zoom, 9);
        }

        [Fact]
        public void GridPicksTheNearestIndexAndFull360WidensIt()
        {
            AngleControl grid = App.Grid;
            // Turns grid coordinates into screen pixels, with y flipped because screen rows grow
            // downward.
            System.Func<double, double, Vector2> pixel = (x, y) => grid.ScreenOrigin + V(x * grid.Spacing.X, -y * grid.Spacing.Y);

            // (3.7, 2.2) rounds to the nearest index, (4, 2).
            Point2 picked = grid.GetClosestIndexAtMousePos(pixel(3.7, 2.2));
            Assert.Equal(new Point2(4, 2), picked);
            // Selecting an index sets both the global current index and the orientation the grid
            // holds at that index.
            grid.SelectIndex(picked.Vector2);
            Assert.Equal(picked.Vector2, Program.CurrentIndex);
            Assert.Equal(grid.grid.GetOrientationAtIndex(picked), Program.CurrentOrientation);
            Assert.NotEqual(Orientation.IDENTITY, Program.CurrentOrientation);
            // Outside the grid the pick is clamped; the half grid has no negative X.
            Assert.Equal(new Point2(0, 5), grid.GetClosestIndexAtMousePos(pixel(-3, 9)));

            System.Windows.Forms.CheckBox full = App.Window.angleControlPanel.fullGridCheckBox;
            full.Checked = true;
            try
            {
                Assert.Equal(-20, grid.RenderGridMin.X);
                Assert.Equal(new Point2(-3, -1), grid.GetClosestIndexAtMousePos(pixel(-3, -1)));
            }
            finally
            {
                // Unchecked in finally, so a failed assert does not leave the full grid switched
                // on.
                full.Checked = false;
            }
        }
    }
}
