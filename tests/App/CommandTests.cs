/*
 * Drives the shared main window through its panels, tools, shortcuts and timeline to check
 * strokes, hints, guides, keyframe animation, copy and paste, the interpolation dialog, error
 * reporting and the timers readout. Each test starts from App.Reset, with guide textures and the
 * clipboard emptied as well. The helpers read back a stroke's current width and its primary key
 * views. Tests that switch panels or change guide settings restore them in finally, because later
 * tests share the same window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MelsaTor;
using PhysicsTestbed;
using Xunit;

namespace Tests
{
    [Collection("App")]
    public class CommandTests
    {
        public CommandTests()
        {
            App.Reset();
            // App.Reset does not clear guide textures or the clipboard, so a guide or paste left
            // by an earlier test would leak in.
            App.Window.guideTextures.Clear();
            Teddy2DClipboard.Contents = null;
        }

        static MainWindow W { get { return App.Window; } }
        static string Data(string file) { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", file); }
        /// <summary>
        /// Sends a shortcut straight to the window's key handler with a null sender, so no keyboard
        /// focus is needed.
        /// </summary>
        static void Press(Keys keys) { W.renderBox_KeyDown(null, new KeyEventArgs(keys)); }
        static void Frame(int frame) { W.animationPanel.timeline.CurrentFrame = frame; }
        /// <summary>
        /// Width of the bounding box of the first contour of the stroke's current instance. It
        /// follows the current frame and so tells which key is being shown.
        /// </summary>
        static double Width(Stroke s) { return App.Instance(s).poly.contours[0].FindBoundingBox().Side.X; }
        static KeyView Primary(Stroke s, int frame, int x, int y)
        {
            // Null when the frame has no primary key view at that grid index.
            return s.FindFrame(frame).pointGroup.points.FirstOrDefault(p => p.index == new Point2(x, y) && p.type == KeyView.Type.Primary);
        }

        [Fact]
        public void StrokesListShowsNamedStrokesAndSelectsByName()
        {
            Stroke a = App.DrawClosed(App.Square(0, 0, 50));
            W.strokePanel.nameTextBox.Text = "arm";
            ListBox list = W.partsListPanel.Controls.OfType<ListBox>().Single();
            // Once named, the stroke just drawn is listed, and because it is still selected its
            // row is selected too.
            Assert.Equal(new[] { 0 }, list.SelectedIndices.Cast<int>());
            W.toolsPanel.pointerToolRadioButton.Checked = true;
            // A pointer click on empty space clears the selection, and the list follows.
            App.Click(new Vector2(300, 300));
            Assert.Empty(list.SelectedIndices);

            App.DrawClosed(App.Square(100, 0, 50));
            // The second stroke has no name, so only "arm" is listed.
            Assert.Equal(new[] { "arm" }, list.Items.Cast<string>());
            list.SelectedIndex = 0;
            // Choosing a row selects its stroke in the window.
            Assert.Equal(new[] { a }, W.SelectedStrokes);
        }

        [Fact]
        public void HintsToolSetsAndRemovesHintOfChosenColour()
        {
            Stroke s = App.DrawClosed(App.Square(0, 0, 100));
            W.toolsPanel.hintsRadioButton.Checked = true;
            W.toolsPanel.hintColorComboBox.SelectedIndex = 1;
            // A click on the square's right edge adds a hint of colour 1 near the click, in the
            // key view at grid index (0, 0).
            App.Click(new Vector2(100, 50));
            HintView view = s.FindFrame(0).hintViews.Single(h => h.index == new Point2(0, 0));
            Hint hint = Assert.Single(view.hints);
            Assert.Equal(1, hint.color);
            Assert.InRange(hint.position.Distance(new Vector2(100, 50)), 0, 1);
            W.toolsPanel.hintColorComboBox.SelectedIndex = 0;
            App.Click(new Vector2(0, 50));
            ((Button)W.toolsPanel.Controls.Find("deleteHintButton", true)[0]).PerformClick();
            // Neither the click with colour 0 nor the delete button removed the colour-1 hint.
            Assert.Equal(new[] { hint }, view.hints);
            W.toolsPanel.hintColorComboBox.SelectedIndex = 1;
            // A right press removes the hint of the chosen colour.
            App.ViewInput.RmbDown.Invoke(App.ViewInput);
            Assert.Empty(view.hints);
        }

        [Fact]
        public void HintDragMovesTheHintAndNeedsAKeyView()
        {
            Stroke s = App.DrawClosed(App.Square(0, 0, 100));
            W.toolsPanel.hintsRadioButton.Checked = true;
            App.Click(new Vector2(100, 50));
            App.ViewInput.MousePos = App.ViewInput.WorldToScreen(new Vector2(50, 100));
            App.ViewInput.LmbState = true;
            // A move with the left button held drags the hint just placed to the mouse rather than
            // adding another.
            App.ViewInput.MouseMove.Invoke(App.ViewInput);
            App.ViewInput.LmbState = false;
            Hint hint = Assert.Single(Assert.Single(s.FindFrame(0).hintViews).hints);
            Assert.InRange(hint.position.Distance(new Vector2(50, 100)), 0, 1);

            // The stroke has no key view at (3, 0), so a click there adds no hint view.
            App.Grid.SelectIndex(new Vector2(3, 0));
            App.Click(new Vector2(50, 50));
            Assert.Single(s.FindFrame(0).hintViews);
        }

        [Fact]
        public void GuideImageIsKeptPerIndexAndTheButtonsClearGuides()
        {
            GuidesPanel g = W.guidesPanel;
            g.Activate();
            try
            {
                W.LoadGuideImage(Data("cube.png"));
                Assert.NotNull(W.guideTextures[new Point2(0, 0)].bitmap);
                App.Grid.SelectIndex(new Vector2(10, 0));
                // Another index has no guide image, so the button offers to load one. Back at (0,
                // 0), where there is an image, the same button clears it.
                Assert.Equal("Load guide image", g.loadGuideImageButton.Text);
                App.Grid.SelectIndex(Vector2.ZERO);
                g.loadGuideImageButton.PerformClick();
                Assert.Empty(W.guideTextures);

                W.guideMesh = TriMesh.LoadObj(Data("cube.obj"), new Vector3f(100, 100, 100));
                Assert.NotNull(W.guideMesh);
                // With a model loaded, the same button unloads it.
                g.loadGuide3DModelButton.PerformClick();
                Assert.Null(W.guideMesh);

                bool guide = g.guideVisible.Checked, cartoon = g.cartoonVisibleCheckBox.Checked;
                g.swapGuideRenderingButton.PerformClick();
                // The swap button inverts both check boxes; the second click restores them.
                Assert.Equal(new[] { !guide, !cartoon }, new[] { g.guideVisible.Checked, g.cartoonVisibleCheckBox.Checked });
                g.swapGuideRenderingButton.PerformClick();
            }
            finally { W.strokePanel.Activate(); }
        }

        [Fact]
        public void GuideModelIsRedrawnAtOnceAtItsScaleAndOffset()
        {
            GuidesPanel g = W.guidesPanel;
            RenderBox box = W.viewPanel.renderBox;
            int paints = 0;
            PaintEventHandler count = (s, e) => paints++;
            // Whether the view repainted by itself, then the rightmost column the model covers just above
            // the origin (-1: none).
            Func<bool> redrawn = () => { paints = 0; Application.DoEvents(); return paints > 0; };
            Func<int> right = () =>
            {
                using (var bitmap = new System.Drawing.Bitmap(box.Width, box.Height))
                {
                    box.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, box.Width, box.Height));
                    // Last column on that row darker than brightness 0.9; DefaultIfEmpty turns a
                    // blank row into -1.
                    return Enumerable.Range(0, box.Width).Where(x => bitmap.GetPixel(x, box.Height / 2 - 10).GetBrightness() < 0.9).DefaultIfEmpty(-1).Last();
                }
            };
            g.Activate();
            box.Paint += count;
            try
            {
                // The two offset boxes sit on one row.
                Assert.Equal(g.guideOffsetY.Top, g.guideOffsetX.Top);
                W.guideMesh = TriMesh.LoadObj(Data("cube.obj"), new Vector3f(100, 100, 100));
                g.guideVisible.Checked = true;
                Assert.True(redrawn());
                int x = right();
                Assert.NotEqual(-1, x);
                g.guideOffsetX.Text = "40";
                Assert.True(redrawn());
                // At view zoom 1, an X offset of 40 moves the model's right edge 40 pixels, give
                // or take one.
                Assert.InRange(right() - x, 39, 41);
                g.guide3DModelZoomTextBox.Text = "2";
                Assert.True(redrawn());
                // With a model zoom of 2 and the same offset, the right edge ends 139 to 141
                // pixels right of where it started.
                Assert.InRange(right() - x, 139, 141);
                g.loadGuide3DModelButton.PerformClick();
                Assert.True(redrawn());
                // After unloading, no dark pixel is left on the row.
                Assert.Equal(-1, right());
            }
            finally
            {
                box.Paint -= count;
                // Puts back the settings shared with later tests.
                g.guideOffsetX.Text = "0";
                g.guide3DModelZoomTextBox.Text = "1.0";
                g.guideVisible.Checked = false;
                W.guideMesh = null;
                W.strokePanel.Activate();
            }
        }

        [Fact]
        public void FailedGuideImageLoadIsReportedAndStoresNothing()
        {
            W.LoadGuideImage("no-such-image.png");
            // A failed load is reported with the file name in the output panel instead of
            // throwing.
            Assert.Contains("no-such-image.png", W.outputPanel.statusBox.Text);
            Assert.False(W.guideTextures.ContainsKey(new Point2(0, 0)));
        }

        [Fact]
        public void TimelineClickPicksFrameAndKeysInterpolateAndLoop()
        {
            Timeline t = W.animationPanel.timeline;
            Stroke s = App.DrawClosed(App.Square(0, 0, 100));
            double first = Width(s);
            int changes = 0;
            CurrentFrameChangedDelegate counter = () => changes++;
            t.CurrentFrameChanged += counter;
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(t, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)(10.5 * t.Width / t.NumFrames), 5, 0) });
            t.CurrentFrameChanged -= counter;
            Assert.Equal(10, Program.CurrentFrame);
            // One press changes the frame exactly once.
            Assert.Equal(1, changes);

            App.DrawClosed(App.Square(0, 0, 200));
            // Drawing at frame 10 while s is selected keys s at that frame.
            Assert.NotNull(Primary(s, 10, 0, 0));
            Frame(5);
            // Frame 5 lies between the keys, so the width falls between the two keys' widths with
            // 10 units to spare.
            Assert.InRange(Width(s), first + 10, 2 * first - 10);
            Frame(t.NumFrames - 1);
            // The last frame loops back to the first key's width, and browsing frames added no
            // key.
            Assert.Equal(first, Width(s), 3);
            Assert.Equal(2, s.frames.Count);
        }

        [Fact]
        public void LastFrameLoopsBackToEarliestKeyNotFirstDrawn()
        {
            Frame(10);
            Stroke s = App.DrawClosed(App.Square(0, 0, 200));
            Frame(5);
            App.DrawClosed(App.Square(0, 0, 100));
            double early = Width(s);
            Frame(2);
            // Frame 2 comes before the earliest key at frame 5 and shows that key. Frame 29 loops
            // back to it as well, not to the key drawn first at frame 10.
            Assert.Equal(early, Width(s), 3);
            Frame(29);
            Assert.Equal(early, Width(s), 3);
        }

        [Fact]
        public void CopyAndPasteKeyViewsAtOrientationFrameOrAsNewStrokes()
        {
            Stroke s = App.DrawClosed(App.Square(0, 0, 100));
            Press(Keys.Control | Keys.C);
            App.Grid.SelectIndex(new Vector2(5, 0));
            Vector2 shown = App.Instance(s).renderedPolygon.contours[0].CenterOfMass;
            Press(Keys.Control | Keys.V);
            // Pasting at another grid index of the same frame turns that index into a primary key
            // view whose shape matches what was shown there.
            Assert.True(App.Instance(s).primary);
            Assert.InRange(App.Instance(s).renderedPolygon.contours[0].CenterOfMass.Distance(shown), 0, 1);

            App.Grid.SelectIndex(Vector2.ZERO);
            Frame(10);
            Press(Keys.Control | Keys.V);
            Assert.NotNull(Primary(s, 10, 0, 0));
            Assert.NotNull(Primary(s, 10, 5, 0));

            Frame(0);
            Press(Keys.Control | Keys.V);
            // Back at frame 0 and index (0, 0), where s is already keyed, the paste makes a new
            // stroke with keys at frames 0 and 10.
            Stroke copy = W.AllStrokes.Single(o => o != s);
            Assert.Equal(new[] { 0, 10 }, copy.frames.Select(f => f.frameNo).OrderBy(f => f));
            Assert.NotNull(Primary(copy, 10, 5, 0));
        }

        [Fact]
        public void PasteKeepsExistingKeysAndCopiesSplines()
        {
            Stroke s = App.DrawClosed(App.Square(0, 0, 100));
            Press(Keys.Control | Keys.C);
            Frame(10);
            App.DrawClosed(App.Square(0, 0, 200));
            Spline own = Primary(s, 10, 0, 0).spline;
            Press(Keys.Control | Keys.V);
            // A key view that already exists is kept; the paste does not overwrite it.
            Assert.Same(own, Primary(s, 10, 0, 0).spline);

            Frame(0);
            App.Grid.SelectIndex(new Vector2(5, 0));
            Press(Keys.Control | Keys.V);
            App.Grid.SelectIndex(new Vector2(0, 3));
            Press(Keys.Control | Keys.V);
            // The two pasted key views do not share one spline object.
            Assert.NotSame(Primary(s, 0, 5, 0).spline, Primary(s, 0, 0, 3).spline);
        }

        [Fact]
        public void ComputeAllInterpolationsFillsEveryTriangleAndCloses()
        {
            Stroke s = App.DrawClosed(App.Square(0, 0, 100));
            App.Grid.SelectIndex(new Vector2(5, 0));
            App.DrawClosed(App.Square(0, 0, 150));
            App.Grid.SelectIndex(new Vector2(0, 3));
            App.DrawClosed(App.Square(0, 0, 120));
            var triangles = s.FindFrame(0).pointGroup.triangulation.contours.Where(c => c.vertices.Count == 3).ToList();
            // Before the dialog runs, at least one triangle has no cached data.
            Assert.Contains(triangles, c => c.cachedData == null);

            var dialog = new ComputeAllInterpolationsDialog();
            dialog.Show();
            // Pumps messages for up to 60 seconds until the dialog closes itself. closed is read
            // before Close, which disposes the dialog in any case.
            for (DateTime end = DateTime.Now.AddSeconds(60); !dialog.IsDisposed && DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
            bool closed = dialog.IsDisposed;
            dialog.Close();
            Assert.True(closed);
            Assert.All(triangles, c => Assert.NotNull(c.cachedData));
        }

        [Fact]
        public void ReportedErrorsAppearInOutputPanel()
        {
            Assert.Null(TriMesh.LoadObj("no-such-mesh.obj", new Vector3f(1, 1, 1)));
            Assert.Contains("no-such-mesh.obj", W.outputPanel.statusBox.Text);
            // An error reported on another thread reaches the output panel once pending messages
            // are processed.
            var thread = new Thread(() => Logging.RecoverableError("error from a thread"));
            thread.Start();
            thread.Join();
            Application.DoEvents();
            Assert.Contains("error from a thread", W.outputPanel.statusBox.Text);
        }

        [Fact]
        public void TimersCommandOpensReadoutOfNamedTimers()
        {
            Timing.StartTimer("CommandTests timer");
            Timing.StopTimer("CommandTests timer");
            var commands = (ToolStripMenuItem)W.menuStrip.Items[0];
            // Counts the readouts already open, so Skip finds the one opened now.
            int open = Application.OpenForms.OfType<TimersWindow>().Count();
            commands.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Timers").PerformClick();
            TimersWindow window = Application.OpenForms.OfType<TimersWindow>().Skip(open).Single();
            try { Assert.Contains(window.list.Items.Cast<ListViewItem>(), i => i.Text == "CommandTests timer"); }
            finally { window.Close(); }
        }
    }
}
