/*
 * Builds the editor window, docks its panels and wires the tools to the view. It also keeps the
 * model, made of parts that own strokes, along with the selected strokes and a cache of stroke
 * instances for the current frame and orientation. Edits and angle or timeline changes call
 * InvalidateView, which marks the cache stale and schedules a repaint; the next read of the
 * instances rebuilds it. Painting takes renderingMutex, then draws the guide image and mesh, then
 * the strokes back to front in SortByDepth order, and finally the selection overlays and the
 * tools. After a selection change, UpdateSelectedStrokes rebuilds the instances, notifies
 * listeners, refreshes the stroke panel's boxes under Refreshing, and repaints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using MelsaTor;
using Orientation = MelsaTor.Orientation;

namespace PhysicsTestbed
{
    /// <summary>
    /// The main window: the docked panels round the view, the model (parts and their strokes), the
    /// selection, the tools, and the stroke instances that the view draws at the current frame and
    /// orientation.
    /// </summary>
    public class MainWindow : Form
    {
        public DockPanel dockPanel = new DockPanel();
        public MenuStrip menuStrip = new MenuStrip();
        public ViewPanel viewPanel;
        public AngleControlPanel angleControlPanel;
        public ToolsPanel toolsPanel;
        public StrokePanel strokePanel;
        public PartsListPanel partsListPanel;
        public GuidesPanel guidesPanel;
        public OutputPanel outputPanel;
        public AnimationPanel animationPanel;

        public PenTool drawTool = new PenTool();
        public PanTool panTool = new PanTool();
        public ZoomTool zoomTool = new ZoomTool();
        public HandlePointerTool pointerTool = new HandlePointerTool();
        public HandlePointerTool handlePointerTool = new HandlePointerTool();
        public ChangeHandleTypeTool changeHandleTypeTool = new ChangeHandleTypeTool();
        public HintsTool hintsTool = new HintsTool();

        public List<Billboard> parts = new List<Billboard>();
        public List<Stroke> SelectedStrokes = new List<Stroke>();
        public event SelectionChangedDelegate SelectedStrokesChanged;
        /// <summary>
        /// Set while the panels are filled from the selection, so their handlers write nothing back.
        /// </summary>
        public bool Refreshing;
        /// <summary>
        /// Set when the angle control's panel changed something the instances depend on.
        /// </summary>
        public bool angleRenderBoxInvalid = true;
        /// <summary>
        /// Set by InvalidateView. Together with angleRenderBoxInvalid, it makes the next read of
        /// AllStrokeInstances rebuild the cache.
        /// </summary>
        bool strokeInstancesInvalid = true;
        /// <summary>
        /// Cache of every stroke's instance, including those with no rendered polygon. Read it
        /// through AllStrokeInstances so that it is rebuilt when stale.
        /// </summary>
        List<StrokeInstance> allStrokeInstances = new List<StrokeInstance>();

        /// <summary>
        /// Guide images keyed by angle-grid index, so each orientation cell can show its own image.
        /// </summary>
        public Dictionary<Point2, TextureInfo> guideTextures = new Dictionary<Point2, TextureInfo>();
        public TriMesh guideMesh;
        public string guide3DModelFilename = "";
        /// <summary>
        /// A one-slot semaphore. Painting waits for it, so a paint runs only while no other holder
        /// has taken it.
        /// </summary>
        public Semaphore renderingMutex = new Semaphore(1, 1);

        Tool currentTool;

        public MainWindow()
        {
            // Program.window is read by the panels and strokes made from here on.
            Program.window = this;
            Text = Program.name;
            Size = new Size(1400, 950);

            // The panels are created before any docking because Show needs them, and the tools
            // below need viewPanel.input.
            viewPanel = new ViewPanel();
            angleControlPanel = new AngleControlPanel();
            toolsPanel = new ToolsPanel();
            strokePanel = new StrokePanel();
            partsListPanel = new PartsListPanel();
            guidesPanel = new GuidesPanel();
            outputPanel = new OutputPanel();
            animationPanel = new AnimationPanel();

            dockPanel.Dock = DockStyle.Fill;
            dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            dockPanel.Theme = new DockTheme();
            dockPanel.DockBottomPortion = 0.45;
            Controls.Add(dockPanel);

            ToolStripMenuItem commands = new ToolStripMenuItem("Commands");
            commands.DropDownItems.Add("Compute all interpolations", null, (s, e) => new ComputeAllInterpolationsDialog().ShowDialog(this));
            commands.DropDownItems.Add("Timers", null, (s, e) => Timing.PresentTimers());
            menuStrip.Items.Add(commands);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;

            viewPanel.Show(dockPanel, DockState.Document);
            toolsPanel.Show(dockPanel, DockState.DockLeft);
            strokePanel.Show(dockPanel, DockState.DockRight);
            // Docks into strokePanel's pane, so strokePanel must already be shown. animationPanel
            // and outputPanel below depend on earlier panels in the same way.
            partsListPanel.Show(strokePanel.Pane, DockAlignment.Bottom, 0.4);
            guidesPanel.Show(dockPanel, DockState.DockRight);
            angleControlPanel.Show(dockPanel, DockState.DockBottom);
            animationPanel.Show(angleControlPanel.Pane, DockAlignment.Right, 0.3);
            outputPanel.Show(animationPanel.Pane, DockAlignment.Bottom, 0.5);
            strokePanel.Activate();

            // Every tool is initialized against the view's input handler before any tool is
            // enabled.
            foreach (Tool tool in new Tool[] { drawTool, panTool, zoomTool, pointerTool, handlePointerTool, changeHandleTypeTool, hintsTool })
                tool.Initialize(viewPanel.input);
            // Goes through the setter, so the pointer tool is enabled.
            CurrentTool = pointerTool;

            // Angle and frame changes only mark the instances stale; they are rebuilt on the next
            // paint.
            angleControlPanel.angleControl.AngleChanged += () => InvalidateView();
            animationPanel.timeline.CurrentFrameChanged += () => InvalidateView();
            viewPanel.renderBox.Paint += renderBox_Paint;
        }

        /// <summary>
        /// The setter disables the previous tool before enabling the new one, so at most one tool
        /// is enabled through it. A null value throws when its Enabled is set.
        /// </summary>
        public Tool CurrentTool
        {
            get { return currentTool; }
            set
            {
                if (currentTool != null)
                    currentTool.Enabled = false;
                currentTool = value;
                currentTool.Enabled = true;
            }
        }

        #region Model and selection
        /// <summary>
        /// Builds a fresh list on each read, concatenating strokes part by part in parts order.
        /// Adding to the returned list adds nothing to the model.
        /// </summary>
        public List<Stroke> AllStrokes
        {
            get { return parts.SelectMany(p => p.strokes).ToList(); }
        }

        public void AddPart(Billboard part)
        {
            parts.Add(part);
        }

        /// <summary>
        /// Rebuilds lazily when either flag is set, so several invalidations between paints cost a
        /// single rebuild.
        /// </summary>
        List<StrokeInstance> AllStrokeInstances
        {
            get
            {
                if (strokeInstancesInvalid || angleRenderBoxInvalid)
                    RebuildStrokeInstances();
                return allStrokeInstances;
            }
        }

        /// <summary>
        /// The instances at the current frame and orientation that have a rendered polygon.
        /// </summary>
        public List<StrokeInstance> StrokeInstances
        {
            get { return AllStrokeInstances.Where(si => si.renderedPolygon != null).ToList(); }
        }

        public List<StrokeInstance> SelectedStrokeInstances
        {
            // Keeps the cache's order, not the selection's. A selected stroke with no frames has
            // no instance and drops out.
            get { return AllStrokeInstances.Where(si => SelectedStrokes.Contains(si.stroke)).ToList(); }
        }

        public List<Spline> SelectedSplines
        {
            // Instances without a spline are skipped.
            get { return SelectedStrokeInstances.Where(si => si.spline != null).Select(si => si.spline).ToList(); }
        }

        /// <summary>
        /// One instance per stroke at the current frame and orientation; then each applies its
        /// shape expression, which names the others.
        /// </summary>
        public void RebuildStrokeInstances()
        {
            strokeInstancesInvalid = false;
            angleRenderBoxInvalid = false;
            // Strokes with no frames get no instance. The rest are built at Program.CurrentFrame
            // and Program.CurrentOrientation.
            allStrokeInstances = AllStrokes.Where(s => s.frames.Count > 0).Select(s => s.GenerateStrokeInstance(Program.CurrentFrame, Program.CurrentOrientation)).ToList();
            // This second pass starts only once every instance exists, since each one receives the
            // complete list.
            foreach (StrokeInstance si in allStrokeInstances)
                si.GenerateCSGPoly(allStrokeInstances);
        }

        /// <summary>
        /// Rebuilds the instances, tells the panels, and sets the stroke properties' boxes from the
        /// selection: enabled with one, indeterminate where the selected strokes differ.
        /// </summary>
        public void UpdateSelectedStrokes()
        {
            // Rebuilding first lets the SelectedStrokesChanged handlers read instances that match
            // the new selection.
            RebuildStrokeInstances();
            Refreshing = true;
            if (SelectedStrokesChanged != null)
                SelectedStrokesChanged();
            ShowSelection(strokePanel.mirrorBottomToTopCheckBox, s => s.mirrorBottomToTop);
            ShowSelection(strokePanel.mirrorFrontToBackCheckBox, s => s.mirrorFrontToBack);
            ShowSelection(strokePanel.rotateTopAndBottomCheckBox, s => s.rotateTopAndBottom);
            ShowSelection(strokePanel.mirrorLeftHemisphereCheckBox, s => s.mirrorLeftHempisphere);
            ShowSelection(strokePanel.moveIn3DCheckBox, s => s.OwnerPart.moveIn3D);
            Refreshing = false;
            InvalidateView();
            InvalidateAngleControl();
            InvalidateTimeline();
        }

        /// <summary>
        /// Example: two selected strokes, one with mirrorBottomToTop set and one without, give
        /// Indeterminate. With nothing selected, the box is disabled and unchecked.
        /// </summary>
        void ShowSelection(CheckBox box, Func<Stroke, bool> value)
        {
            box.Enabled = SelectedStrokes.Count > 0;
            if (SelectedStrokes.Count == 0)
                box.CheckState = CheckState.Unchecked;
            else if (SelectedStrokes.AllSame(value))
                box.CheckState = value(SelectedStrokes[0]) ? CheckState.Checked : CheckState.Unchecked;
            else
                box.CheckState = CheckState.Indeterminate;
        }

        public void DeleteStroke(Stroke stroke)
        {
            // The stroke leaves the selection before Destroy, so the update below does not keep a
            // destroyed stroke selected.
            SelectedStrokes.Remove(stroke);
            stroke.Destroy();
            UpdateSelectedStrokes();
        }

        public void DeleteCurrentStroke()
        {
            // Iterates a copy because DeleteStroke removes from SelectedStrokes, and changing a
            // List while enumerating it throws. Each deletion runs its own UpdateSelectedStrokes.
            foreach (Stroke stroke in SelectedStrokes.ToList())
                DeleteStroke(stroke);
        }

        /// <summary>
        /// Deletes the selected strokes' key views at the current frame and orientation.
        /// </summary>
        public void DeleteCurrentPose()
        {
            // Only strokes with a frame at the current frame are touched. The list is snapshotted
            // before any pose is deleted.
            foreach (Stroke stroke in SelectedStrokes.Where(s => s.FindFrame(Program.CurrentFrame) != null).ToList())
                stroke.DeletePose(Program.CurrentFrame, Program.CurrentOrientation);
            UpdateSelectedStrokes();
        }

        /// <summary>
        /// The drawing order, back to front, at the grid index's orientation: by 3D depth, a stroke
        /// whose sameZOrder names another right after that one, then each overlap pair's top after
        /// its bottom.
        /// </summary>
        public List<Stroke> SortByDepth(List<Stroke> strokes, Vector2 index)
        {
            // index is a grid position, so the order can be computed for a cell other than the
            // current one.
            Orientation orientation = angleControlPanel.angleControl.grid.GetOrientationAtIndex(index);
            int frame = Program.CurrentFrame;
            strokes = strokes.Where(s => s.frames.Count > 0).ToList();
            // A stroke's leader is the other stroke whose name equals its sameZOrder. It is the
            // stroke itself when sameZOrder is empty or matches no other stroke; if several names
            // match, the first in strokes wins.
            Func<Stroke, Stroke> leader = s => strokes.FirstOrDefault(o => o != s && s.sameZOrder != "" && o.name == s.sameZOrder) ?? s;
            // Sorting by the leader's depth, then by the leader's position in strokes, then leader
            // before followers keeps each group together. Example: leader L at depth 2 and
            // follower F at depth 0 both sort at 2, with L first and F right after.
            List<Stroke> order = strokes.OrderBy(s => leader(s).GetGoal3DDepth(frame, orientation)).ThenBy(s => strokes.IndexOf(leader(s))).ThenBy(s => leader(s) == s ? 0 : 1).ToList();

            // For each stroke's overlap constraints, this orientation gives either a pair of
            // stroke IDs, with a drawn above b, or null when none applies.
            var pairs = strokes.SelectMany(s => s.overlapConstraints).Select(oc => oc.GetConstraint(orientation)).Where(c => c != null).ToList();
            // There are at most order.Count passes, so pairs that contradict each other stop
            // rather than looping forever. A pass with no move ends the loop early.
            for (int pass = 0; pass < order.Count; pass++)
            {
                bool moved = false;
                foreach (Pair<int, int> pair in pairs)
                {
                    int top = order.FindIndex(s => s.ID == pair.a), bottom = order.FindIndex(s => s.ID == pair.b);
                    // Only a top that is drawn before its bottom is moved. Example: in [A, B, C]
                    // with top A and bottom C, A is removed, C shifts to index 1, and inserting at
                    // 2 gives [B, C, A], with A just after C.
                    if (top >= 0 && bottom >= 0 && top < bottom)
                    {
                        Stroke s = order[top];
                        order.RemoveAt(top);
                        order.Insert(bottom, s);
                        moved = true;
                    }
                }
                if (!moved)
                    break;
            }
            return order;
        }
        #endregion

        #region Repaint
        public void InvalidateView()
        {
            InvalidateView(false);
        }

        /// <summary>
        /// The instances are rebuilt before the next drawing; with immediately set, the view is
        /// drawn now, so that it follows a drag.
        /// </summary>
        public void InvalidateView(bool immediately)
        {
            strokeInstancesInvalid = true;
            viewPanel.renderBox.Invalidate();
            // The grid shows the selected strokes' key views, which an edit may have changed.
            angleControlPanel.angleControl.Invalidate();
            // Update paints the invalidated area synchronously instead of waiting for the message
            // loop.
            if (immediately)
                viewPanel.renderBox.Update();
        }

        public void InvalidateAngleControl()
        {
            InvalidateAngleControl(false);
        }

        public void InvalidateAngleControl(bool immediately)
        {
            // The true argument also invalidates the angle control's child controls.
            angleControlPanel.angleControl.Invalidate(true);
            if (immediately)
                angleControlPanel.angleControl.Update();
        }

        public void InvalidateTimeline()
        {
            animationPanel.timeline.Invalidate();
        }
        #endregion

        #region Drawing
        void renderBox_Paint(object sender, PaintEventArgs e)
        {
            // Waits without a timeout, so a paint blocks until renderingMutex is released.
            renderingMutex.WaitOne();
            sGl.MakeCurrent(viewPanel.input, e.Graphics);
            // Guides are drawn first so the cartoon paints over them.
            if (guidesPanel.guideVisible.Checked)
                DrawGuides();
            if (guidesPanel.cartoonVisibleCheckBox.Checked)
                DrawCartoon();
            renderingMutex.Release();
        }

        void DrawGuides()
        {
            TextureInfo image;
            // Only the current grid index's image is drawn, centred on the world origin.
            if (guideTextures.TryGetValue(Program.CurrentIndex.Point2, out image))
                sGl.DrawTexture(image, Vector2.ZERO);
            if (guideMesh != null)
            {
                double scale, x, y, z;
                // A box that fails to parse yields 0, so an unreadable zoom collapses the mesh to
                // a point and an unreadable offset becomes no offset.
                double.TryParse(guidesPanel.guide3DModelZoomTextBox.Text, out scale);
                double.TryParse(guidesPanel.guideOffsetX.Text, out x);
                double.TryParse(guidesPanel.guideOffsetY.Text, out y);
                double.TryParse(guidesPanel.guideOffsetZ.Text, out z);
                // The model's Y points up and the view's down, so Y is flipped to show it upright.
                Matrix4x4 scaling = new Matrix4x4(Vector3.UNIT_X * scale, Vector3.UNIT_Y * -scale, Vector3.UNIT_Z * scale);
                // Read right to left for a point: scale and flip first, then offset by x, y and z,
                // then rotate by the current orientation.
                sGl.DrawMesh(guideMesh, Program.CurrentOrientation.MatrixForm * Matrix4x4.TranslationMatrix(new Vector3(x, y, z)) * scaling);
            }
        }

        void DrawCartoon()
        {
            // Read once, so any rebuild of the instances happens at most once per paint.
            List<StrokeInstance> instances = StrokeInstances;
            var selectedParts = SelectedStrokes.Select(s => s.OwnerPart).ToList();
            // Strokes are drawn back to front in SortByDepth order, so nearer ones cover farther
            // ones.
            foreach (Stroke stroke in SortByDepth(instances.Select(si => si.stroke).ToList(), Program.CurrentIndex))
            {
                // First always finds a match, since the sorted strokes were taken from these same
                // instances.
                StrokeInstance si = instances.First(i => i.stroke == stroke);
                if (!si.visible || si.csgPolygon == null)
                    continue;
                Color line = stroke.lineColor.SystemDrawingColor;
                // The selected-stroke colour takes priority over the selected-part colour; other
                // strokes keep their own line colour.
                if (SelectedStrokes.Contains(stroke))
                    line = Teddy2DConstants.SelectedStrokeColor;
                else if (selectedParts.Contains(stroke.OwnerPart))
                    line = Teddy2DConstants.SelectedPartStrokeColor;
                sGl.DrawPolygon(si.csgPolygon, stroke.fillColor.SystemDrawingColor, line, stroke.lineThickness);
            }
            // Overlays come after every stroke so they stay on top. Each shows its hint outline,
            // then its handles as 3-pixel dots, blue when smooth and orange otherwise.
            foreach (StrokeInstance si in SelectedStrokeInstances)
            {
                if (si.hintPoly != null)
                    sGl.DrawPolygon(si.hintPoly, Color.Transparent, Color.FromArgb(80, Color.Gray), 1);
                foreach (HandleInstance h in si.handles)
                    sGl.DrawCircle(h.handle.smoothingType == Spline.SmoothingType.Smooth ? Color.Blue : Color.DarkOrange, h.handle.position, 3);
            }
            // Tools draw last, over the cartoon and the overlays.
            hintsTool.Render();
            drawTool.Render();
        }
        #endregion

        #region Guides
        /// <summary>
        /// Loads the guide image of the current grid index; an empty path clears it.
        /// </summary>
        public void LoadGuideImage(string path)
        {
            Point2 index = Program.CurrentIndex.Point2;
            if (path == "")
                guideTextures.Remove(index);
            else
            {
                TextureInfo image = sGl.LoadTexture(path);
                // LoadTexture returns null when the file cannot be read, which leaves the index's
                // previous image in place.
                if (image != null)
                    guideTextures[index] = image;
            }
            InvalidateView();
        }
        #endregion

        #region Keys
        public void renderBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The modifiers must be exactly Control, so Ctrl+Shift+C or Ctrl+Alt+V do nothing
            // here.
            if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control)
                Teddy2DClipboard.Copy();
            else if (e.KeyCode == Keys.V && e.Modifiers == Keys.Control)
                Teddy2DClipboard.Paste();
        }

        public void MainWindow_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Ctrl+C and Ctrl+V are no dialog keys, so they reach renderBox_KeyDown as they are.
        }
        #endregion
    }
}
