using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MelsaTor;
using PhysicsTestbed;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One main window, shown as Program.Main shows it, shared by the application's tests; they run
    /// one at a time and each starts from an empty model at frame 0, grid index (0, 0), zoom 1 and centre (0, 0).
    /// </summary>
    public class AppFixture : IDisposable
    {
        public AppFixture()
        {
            Program.window = new MainWindow();
            Program.window.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            Program.window.Close();
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture> { }

    public static class App
    {
        public static MainWindow Window { get { return Program.window; } }
        public static AngleControl Grid { get { return Window.angleControlPanel.angleControl; } }
        public static InputHandler ViewInput { get { return Window.viewPanel.input; } }

        public static void Reset()
        {
            Window.toolsPanel.pointerToolRadioButton.Checked = true;
            Window.SelectedStrokes.Clear();
            Window.parts.Clear();
            Window.animationPanel.timeline.CurrentFrame = 0;
            Grid.SelectIndex(Vector2.ZERO);
            Window.viewPanel.Zoom = 1;
            Window.viewPanel.ScreenCenter = Vector2.ZERO;
            Window.UpdateSelectedStrokes();
        }

        /// <summary>
        /// A left click at a world position in the view, through the view's input handler.
        /// </summary>
        public static void Click(Vector2 world)
        {
            ViewInput.MousePos = ViewInput.WorldToScreen(world);
            ViewInput.LmbState = true;
            ViewInput.LmbDown.Invoke(ViewInput);
            ViewInput.LmbState = false;
            ViewInput.LmbUp.Invoke(ViewInput);
            ViewInput.MouseOwner = null;
        }

        /// <summary>
        /// Draws a closed spline through the points with the pen, as a user clicks them.
        /// </summary>
        public static Stroke DrawClosed(params Vector2[] points)
        {
            Window.toolsPanel.drawToolRadioButton.Checked = true;
            foreach (Vector2 p in points)
                Click(p);
            Click(points[0]);
            return Window.SelectedStrokes.Last();
        }

        public static Vector2[] Square(double x, double y, double side)
        {
            return new[] { new Vector2(x, y), new Vector2(x + side, y), new Vector2(x + side, y + side), new Vector2(x, y + side) };
        }

        /// <summary>
        /// Holds or releases a modifier key for Control.ModifierKeys: Mono's X11 driver reads it from
        /// this key state table.
        /// </summary>
        public static void Hold(Keys key, bool down)
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", flags).GetValue(null);
            ((byte[])keyboard.GetType().GetField("key_state_table", flags).GetValue(keyboard))[(int)key] = (byte)(down ? 0x80 : 0);
        }

        public static StrokeInstance Instance(Stroke stroke)
        {
            return Window.StrokeInstances.First(si => si.stroke == stroke);
        }
    }

    [Collection("App")]
    public class StartTests
    {
        public StartTests() { App.Reset(); }

        [Fact]
        public void MainWindowDocksEveryPanelAndToolsSwitch()
        {
            MainWindow w = App.Window;
            BasePanel[] panels = { w.viewPanel, w.angleControlPanel, w.toolsPanel, w.strokePanel, w.partsListPanel, w.guidesPanel, w.outputPanel, w.animationPanel };
            Assert.All(panels, p => Assert.Same(w.dockPanel, p.DockPanel));
            Assert.Equal(WeifenLuo.WinFormsUI.Docking.DockState.Document, w.viewPanel.DockState);

            Assert.Same(w.pointerTool, w.CurrentTool);
            w.toolsPanel.panToolRadioButton.Checked = true;
            Assert.Same(w.panTool, w.CurrentTool);
            Assert.True(w.panTool.Enabled);
            Assert.False(w.pointerTool.Enabled);
            Assert.Equal(Cursors.SizeAll, w.viewPanel.renderBox.Cursor);
        }
    }
}
