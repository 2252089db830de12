// DockTheme: a plain stand-in for DockPanelSuite's theme packages, which are not served:
// it draws docked panels with plain captions and tabs. Assign it to DockPanel.Theme before
// any content is shown. Auto-hide has no tabs here (the auto-hide strip stays zero-sized,
// since Mono ignores its Region and it would otherwise cover the whole DockPanel).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace PhysicsTestbed
{
    public class DockTheme : ThemeBase
    {
        public DockTheme()
        {
            var f = new Factories();
            Extender.DockPaneFactory = f;
            Extender.DockPaneCaptionFactory = f;
            Extender.DockPaneStripFactory = f;
            Extender.AutoHideStripFactory = f;
            Extender.AutoHideWindowFactory = f;
            Extender.DockWindowFactory = f;
            Extender.FloatWindowFactory = f;
            Extender.DockPaneSplitterControlFactory = f;
            Extender.WindowSplitterControlFactory = f;
            Extender.DockOutlineFactory = f;
            Extender.DockIndicatorFactory = f;
            Extender.PaneIndicatorFactory = f;
            Extender.PanelIndicatorFactory = f;
        }

        // One object serves every factory interface of DockPanelExtender.
        class Factories : DockPanelExtender.IDockPaneFactory, DockPanelExtender.IDockPaneCaptionFactory,
            DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IAutoHideStripFactory,
            DockPanelExtender.IAutoHideWindowFactory, DockPanelExtender.IDockWindowFactory,
            DockPanelExtender.IFloatWindowFactory, DockPanelExtender.IDockPaneSplitterControlFactory,
            DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IDockOutlineFactory,
            DockPanelExtender.IDockIndicatorFactory, DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory
        {
            public DockPane CreateDockPane(IDockContent c, DockState s, bool show) { return new Pane(c, s, show); }
            public DockPane CreateDockPane(IDockContent c, FloatWindow w, bool show) { return new Pane(c, w, show); }
            public DockPane CreateDockPane(IDockContent c, DockPane p, DockAlignment a, double r, bool show) { return new Pane(c, p, a, r, show); }
            public DockPane CreateDockPane(IDockContent c, Rectangle b, bool show) { return new Pane(c, b, show); }
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new Strip(pane); }
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new DockPanel.AutoHideWindowControl(panel); }
            public DockWindow CreateDockWindow(DockPanel panel, DockState s) { return new DockWin(panel, s); }
            public FloatWindow CreateFloatWindow(DockPanel panel, DockPane pane) { return new FloatWin(panel, pane); }
            public FloatWindow CreateFloatWindow(DockPanel panel, DockPane pane, Rectangle b) { return new FloatWin(panel, pane, b); }
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
            public SplitterBase CreateSplitterControl(ISplitterHost host) { return new WindowSplitter(host); }
            public DockOutlineBase CreateDockOutline() { return new Outline(); }
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler h) { return new DockPanel.DockDragHandler.DockIndicator(h); }
            /// <summary>
            /// The theme argument is ignored, and five plain cells are drawn. DockPanelSuite's own
            /// themes take the indicator's images from the theme.
            /// </summary>
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new PaneIndicator(); }
            /// <summary>
            /// The theme is ignored here too; the edge indicator is a plain 24-pixel square.
            /// </summary>
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new PanelIndicator(style); }
        }

        // The library's own pane, float window and dock window; their constructors are protected.
        class Pane : DockPane
        {
            public Pane(IDockContent c, DockState s, bool show) : base(c, s, show) { }
            public Pane(IDockContent c, FloatWindow w, bool show) : base(c, w, show) { }
            public Pane(IDockContent c, DockPane p, DockAlignment a, double r, bool show) : base(c, p, a, r, show) { }
            public Pane(IDockContent c, Rectangle b, bool show) : base(c, b, show) { }
        }

        class FloatWin : FloatWindow
        {
            public FloatWin(DockPanel panel, DockPane pane) : base(panel, pane) { }
            public FloatWin(DockPanel panel, DockPane pane, Rectangle b) : base(panel, pane, b) { }
        }

        class DockWin : DockWindow
        {
            public DockWin(DockPanel panel, DockState s) : base(panel, s) { }
        }

        // Caption of a tool-window pane: the active content's text, highlighted while the pane is active.
        // Under Mono DockPanel never activates a pane, so holding the keyboard focus counts as active too;
        // Mono does not reliably send Enter/Leave either, so the caption checks for a change when idle.
        class Caption : DockPaneCaptionBase
        {
            bool shownActive;

            public Caption(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
                Application.Idle += OnIdle;
            }

            bool IsActive { get { return DockPane.IsActivated || DockPane.ContainsFocus; } }

            void OnIdle(object sender, EventArgs e)
            {
                if (IsActive != shownActive)
                {
                    Invalidate();
                }
            }

            protected override void Dispose(bool disposing)
            {
                Application.Idle -= OnIdle;
                base.Dispose(disposing);
            }

            protected override int MeasureHeight() { return Font.Height + 6; }

            protected override void OnRefreshChanges() { Invalidate(); }

            // A double click would float the pane; where the user cannot dock (Mono forces
            // AllowEndUserDocking off) it could never come back, so the double click is dropped.
            protected override void WndProc(ref Message m)
            {
                const int WM_LBUTTONDBLCLK = 0x203;
                if (m.Msg == WM_LBUTTONDBLCLK && !DockPane.DockPanel.AllowEndUserDocking)
                {
                    return;
                }
                base.WndProc(ref m);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                bool active = shownActive = IsActive;
                using (var back = new SolidBrush(active ? SystemColors.ActiveCaption : SystemColors.ControlDark))
                {
                    e.Graphics.FillRectangle(back, ClientRectangle);
                }
                var r = new Rectangle(4, 0, Math.Max(0, Width - 8), Height);
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, r,
                    active ? SystemColors.ActiveCaptionText : SystemColors.ControlLightLight,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            }
        }

        // Tab strip: one tab per content, on top for documents and at the bottom for tool windows.
        // Tabs shrink to fit the width, so none ever needs scrolling. The base class switches on click.
        class Strip : DockPaneStripBase
        {
            public Strip(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            }

            bool IsDocument { get { return Appearance == DockPane.AppearanceStyle.Document; } }

            string TabText(int i) { return Tabs[i].Content.DockHandler.TabText ?? ""; }

            Rectangle[] LayoutTabs()
            {
                int n = Tabs.Count;
                var rects = new Rectangle[n];
                var widths = new int[n];
                int sum = 0;
                for (int i = 0; i < n; i++)
                {
                    widths[i] = TextRenderer.MeasureText(TabText(i), Font).Width + 14;
                    sum += widths[i];
                }
                int avail = Math.Max(0, Width - 4), x = 2;
                for (int i = 0; i < n; i++)
                {
                    int w = sum > avail ? widths[i] * avail / sum : widths[i];
                    rects[i] = IsDocument ? new Rectangle(x, 2, w, Height - 2) : new Rectangle(x, 0, w, Height - 2);
                    x += w;
                }
                return rects;
            }

            protected override int MeasureHeight() { return Font.Height + 8; }

            /// <summary>
            /// The library's strips scroll the tab row here to bring the tab into view; this body
            /// does nothing, since these tabs are never scrolled.
            /// </summary>
            protected override void EnsureTabVisible(IDockContent content) { }

            protected override int HitTest(Point point)
            {
                var rects = LayoutTabs();
                for (int i = 0; i < rects.Length; i++)
                {
                    if (rects[i].Contains(point))
                    {
                        return i;
                    }
                }
                return -1;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int i = Tabs.IndexOf(tab);
                return i < 0 ? Rectangle.Empty : LayoutTabs()[i];
            }

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                var rects = LayoutTabs();
                var r = index >= 0 && index < rects.Length ? rects[index] : ClientRectangle;
                path.AddRectangle(RectangleToScreen(r));
                return path;
            }

            protected override void OnRefreshChanges() { Invalidate(); }

            protected override void OnPaint(PaintEventArgs e)
            {
                var g = e.Graphics;
                g.Clear(SystemColors.Control);
                var rects = LayoutTabs();
                IDockContent active = DockPane.ActiveContent;
                bool hot = DockPane.IsActivated || (IsDocument && DockPane.IsActiveDocumentPane);
                int edge = IsDocument ? Height - 1 : 0;
                g.DrawLine(SystemPens.ControlDark, 0, edge, Width, edge);
                for (int i = 0; i < rects.Length; i++)
                {
                    var r = rects[i];
                    bool selected = Tabs[i].Content == active;
                    Color back = selected ? (hot && IsDocument ? SystemColors.ActiveCaption : SystemColors.Window) : SystemColors.Control;
                    Color fore = selected && hot && IsDocument ? SystemColors.ActiveCaptionText : SystemColors.ControlText;
                    using (var b = new SolidBrush(back))
                    {
                        g.FillRectangle(b, r);
                    }
                    if (selected)
                    {
                        g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    }
                    else if (i + 1 < rects.Length && Tabs[i + 1].Content != active)
                    {
                        g.DrawLine(SystemPens.ControlDark, r.Right - 1, r.Y + 3, r.Right - 1, r.Bottom - 4);
                    }
                    TextRenderer.DrawText(g, TabText(i), Font, r, fore,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
                }
            }
        }

        // No auto-hide tabs: it measures zero and keeps zero bounds, because DockPanel sizes it to
        // its whole client area and relies on a Region, which Mono ignores.
        class AutoHideStrip : AutoHideStripBase
        {
            public AutoHideStrip(DockPanel panel) : base(panel) { }

            protected override int MeasureHeight() { return 0; }

            protected override IDockContent HitTest(Point point) { return null; }

            protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }

            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
            {
                base.SetBoundsCore(0, 0, 0, 0, BoundsSpecified.All);
            }
        }

        // Splitter between a dock window and the document area: draggable, theme's splitter size.
        class WindowSplitter : SplitterBase
        {
            readonly ISplitterHost host;

            public WindowSplitter(ISplitterHost host)
            {
                this.host = host;
                BackColor = SystemColors.Control;
            }

            protected override int SplitterSize { get { return host.DockPanel.Theme.Measures.SplitterSize; } }

            protected override void StartDrag()
            {
                host.DockPanel.BeginDrag(host, ((Control)host).RectangleToScreen(Bounds));
            }
        }

        // Drag outline: nothing is drawn; the drop itself still happens.
        class Outline : DockOutlineBase
        {
            protected override void OnShow() { }

            protected override void OnClose() { }
        }

        // Drop target shown in the middle of a pane while dragging: five cells (left, top, right, bottom, fill).
        class PaneIndicator : Control, DockPanel.IPaneIndicator
        {
            const int Cell = 24;
            DockStyle status = DockStyle.None;

            public PaneIndicator()
            {
                Size = new Size(3 * Cell, 3 * Cell);
            }

            static Rectangle CellOf(DockStyle s)
            {
                switch (s)
                {
                    case DockStyle.Left: return new Rectangle(0, Cell, Cell, Cell);
                    case DockStyle.Top: return new Rectangle(Cell, 0, Cell, Cell);
                    case DockStyle.Right: return new Rectangle(2 * Cell, Cell, Cell, Cell);
                    case DockStyle.Bottom: return new Rectangle(Cell, 2 * Cell, Cell, Cell);
                    default: return new Rectangle(Cell, Cell, Cell, Cell);
                }
            }

            static readonly DockStyle[] Styles = { DockStyle.Left, DockStyle.Top, DockStyle.Right, DockStyle.Bottom, DockStyle.Fill };

            public GraphicsPath DisplayingGraphicsPath
            {
                get
                {
                    var path = new GraphicsPath();
                    foreach (var s in Styles)
                    {
                        path.AddRectangle(CellOf(s));
                    }
                    return path;
                }
            }

            public DockStyle Status
            {
                get { return status; }
                set { status = value; Invalidate(); }
            }

            public DockStyle HitTest(Point pt)
            {
                if (!Visible)
                {
                    return DockStyle.None;
                }
                var p = PointToClient(pt);
                foreach (var s in Styles)
                {
                    if (CellOf(s).Contains(p))
                    {
                        return s;
                    }
                }
                return DockStyle.None;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                foreach (var s in Styles)
                {
                    var r = CellOf(s);
                    e.Graphics.FillRectangle(s == status ? SystemBrushes.Highlight : SystemBrushes.ControlDark, r);
                    e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
            }
        }

        // Drop target at an edge of the DockPanel while dragging.
        class PanelIndicator : Control, DockPanel.IPanelIndicator
        {
            readonly DockStyle style;
            DockStyle status = DockStyle.None;

            public PanelIndicator(DockStyle style)
            {
                this.style = style;
                Size = new Size(24, 24);
            }

            public DockStyle Status
            {
                get { return status; }
                set { status = value; Invalidate(); }
            }

            public DockStyle HitTest(Point pt)
            {
                return Visible && RectangleToScreen(ClientRectangle).Contains(pt) ? style : DockStyle.None;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(status == style ? SystemBrushes.Highlight : SystemBrushes.ControlDark, ClientRectangle);
                e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
