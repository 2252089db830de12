/*
 * Shows a grid of orientation indices that the user clicks or drags over to pick one, and draws
 * the selected strokes' per-index data on top of it. Mouse handlers convert client pixels to grid
 * indices through ScreenOrigin and Spacing, then pass the index to SelectIndex. SelectIndex looks
 * up the grid's Orientation for that index, stores it through CurrentOrientation, which raises
 * AngleChanged, and repaints. OnPaint flips the Y axis so grid rows grow upward, draws dots and
 * axis lines, then an overlay chosen by the number of selected strokes and the active tab, and
 * last the selection marker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using MelsaTor;
using Orientation = MelsaTor.Orientation;
using System.Linq;

namespace PhysicsTestbed
{
	public partial class AngleControl : UserControl
	{
		/// <summary>
		/// Source of the orientation for every index; its Min and Max bound the drawn area, the
		/// mouse clamping and every per-index loop in OnPaint.
		/// </summary>
		public InterpolationGrid grid = new InterpolationGrid(40, 10);
		public Orientation currentOrientation = Orientation.IDENTITY;
		/// <summary>
		/// Selected position in grid coordinates with Y pointing up; it can be fractional when
		/// chosen with Control held.
		/// </summary>
		public Vector2 currentIndex = new Vector2(0, 0);
		
		private IContainer components;
		
		public AngleControl()
		{
			InitializeComponent();
			
			// Else flickering ensues. Why isn't this default, what on earth?
			DoubleBuffered = true;
			
			SizeChanged += AngleControl_SizeChanged;
			
			// Run our MouseMove() code when the mouse moves over the grid.
			MouseMove += AngleControl_MouseMove;
			
			// Run our MouseDown() code when the mouse is pressed on the grid.
			MouseDown += AngleControl_MouseDown;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null){
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		
		/// <summary>
		/// Raised by the CurrentOrientation setter, including when the new value equals the old
		/// one.
		/// </summary>
		public event AngleChangedDelegate AngleChanged;
		
		bool fullGrid;
		Vector2 mousePos;
		public bool FullGrid
		{
			get{ return fullGrid; }
			// Repaints only on a real change, because switching modes moves both RenderGridMin and
			// ScreenOrigin.
			set{
				if(fullGrid != value){
					fullGrid = value;
					Invalidate();
				}
			}
		}
		
		// This is where we start actually rendering our grid
		public Point2 RenderGridMin
		{
			// Without FullGrid, columns left of zero are hidden, so the grid starts at column 0.
			get{ return FullGrid ? grid.Min : new Point2(0, grid.Min.Y); }
		}
		public Point2 RenderGridMax
		{
			get{ return grid.Max; }
		}
		public Vector2 Spacing
		{
			// Divides the control size by the number of indices on each axis, counting both ends.
			// For example, a range of (0,-10) to (40,10) on a 410 by 210 control gives 41 by 21
			// indices and a spacing of 10 by 10 pixels.
			get{
				Vector2 aSize = new Vector2(this.Size);
				return aSize / new Vector2(RenderGridMax.X - RenderGridMin.X+1, RenderGridMax.Y - RenderGridMin.Y+1);
			}
		}
		public Vector2 ScreenOrigin
		{
			// In half-grid mode, column 0 sits half a cell in from the left edge so its dots are
			// not clipped; rows are always centered vertically.
			get{ return FullGrid ? new Vector2(Width/2, Height/2) : new Vector2(Spacing.X/2, Height/2); }
		}
		public Orientation CurrentOrientation{
			// Returns a newly constructed Orientation built from the field rather than the field
			// itself.
			get{ return new Orientation(currentOrientation); }
			set{
				currentOrientation = value;
				if(AngleChanged != null){
					AngleChanged();
				}
			}
		}
		
		/// <summary>
		/// Subtracts ScreenOrigin and divides by Spacing to get an index, snaps it to a Point2, and
		/// clamps it to the rendered range. Y is negated last because client Y grows downward while
		/// the painted grid's Y grows upward.
		/// </summary>
		public Point2 GetClosestIndexAtMousePos(Vector2 mousePos)
		{
			// Client CSys
			Vector2 thisSize = new Vector2(Width, Height);
			
			// Convert to grid CSys
			mousePos -= ScreenOrigin;
			
			Vector2 mouseRatio = mousePos / Spacing;
			
			Point2 result = mouseRatio.Point2;
			
			if(result.X < RenderGridMin.X)
				result.X = RenderGridMin.X;
			if(result.Y < RenderGridMin.Y)
				result.Y = RenderGridMin.Y;
			if(result.X > RenderGridMax.X)
				result.X = RenderGridMax.X;
			if(result.Y > RenderGridMax.Y)
				result.Y = RenderGridMax.Y;
			result.Y = -result.Y;
			return result;
		}
		
		/// <summary>
		/// Same conversion as GetClosestIndexAtMousePos without snapping, so the result can lie
		/// between grid points.
		/// </summary>
		public Vector2 GetRealIndexAtMousePos(Vector2 mousePos)
		{
			// Client CSys
			Vector2 thisSize = new Vector2(Width, Height);
			
			// Convert to grid CSys
			mousePos -= ScreenOrigin;
			
			Vector2 mouseRatio = mousePos / Spacing;
			
			Vector2 result = mouseRatio;
			
			if(result.X < RenderGridMin.X)
				result.X = RenderGridMin.X;
			if(result.Y < RenderGridMin.Y)
				result.Y = RenderGridMin.Y;
			if(result.X > RenderGridMax.X)
				result.X = RenderGridMax.X;
			if(result.Y > RenderGridMax.Y)
				result.Y = RenderGridMax.Y;
			result.Y = -result.Y;
			return result;
		}
		
		/// <summary>
		/// Floors instead of snapping, which gives the cell whose lower-left corner in screen terms
		/// lies under the mouse rather than the nearest point.
		/// </summary>
		public Point2 GetClosestBoxIndexAtMousePos(Vector2 mousePos)
		{
			// Client CSys
			Vector2 thisSize = new Vector2(Width, Height);
			
			// Convert to grid CSys
			mousePos -= ScreenOrigin;
			
			Vector2 mouseRatio = mousePos / Spacing;
			
			Point2 result = new Point2((int)Math.Floor(mouseRatio.X), (int)Math.Floor(mouseRatio.Y));
			
			if(result.X < RenderGridMin.X)
				result.X = RenderGridMin.X;
			if(result.Y < RenderGridMin.Y)
				result.Y = RenderGridMin.Y;
			if(result.X > RenderGridMax.X)
				result.X = RenderGridMax.X;
			if(result.Y > RenderGridMax.Y)
				result.Y = RenderGridMax.Y;
			result.Y = -result.Y;
			return result;
		}
		
		/// <summary>
		/// Returning early on an unchanged index keeps drags within one cell from raising
		/// AngleChanged again.
		/// </summary>
		public void SelectIndex(Vector2 index)
		{
			if(currentIndex == index)
				return;
			
			// Only Alt alone counts, because ModifierKeys is compared for equality; with Alt held,
			// the view is panned so the selected strokes appear to rotate in place.
			bool movingOrientations = ModifierKeys == Keys.Alt && Program.window.SelectedStrokes.Count > 0;
			Vector2 originalAverage = Vector2.ZERO;
			if(movingOrientations)
				originalAverage = Program.window.SelectedStrokeInstances.Average(s => s.renderedPolygon.contours[0].CenterOfMass);
			
			currentIndex = index;
			// Setting the property raises AngleChanged before the second average is read, so that
			// average reflects whatever the handlers changed.
			CurrentOrientation = grid.GetOrientationAtIndex(index);
			
			if(movingOrientations)
			{
				Vector2 currentAverage = Program.window.SelectedStrokeInstances.Average(s => s.renderedPolygon.contours[0].CenterOfMass);
				// Shifts the view centre by the change in the average centre of mass of the
				// selected strokes' first contours.
				Program.window.viewPanel.ScreenCenter += currentAverage - originalAverage;
				Program.window.InvalidateView();
			}
			
			// Passing true also invalidates child controls.
			Invalidate(true);
		}
		
		void AngleControl_MouseDown(object sender, MouseEventArgs e)
		{
			// With Control held the exact, unsnapped index is selected; otherwise the nearest grid
			// point is.
			if(ModifierKeys == Keys.Control)
			{
				Vector2 realIndex = GetRealIndexAtMousePos(new Vector2(e.X, e.Y));
				SelectIndex(realIndex);
				return;
			}
			Point2 thisIndex = GetClosestIndexAtMousePos(new Vector2(e.X, e.Y));
			SelectIndex(thisIndex.Vector2);
		}
		
		void AngleControl_MouseMove(object sender, MouseEventArgs e)
		{
			// Only drags with the left button change the selection.
			if(e.Button == MouseButtons.Left)
			{
				if(ModifierKeys == Keys.Control)
				{
					Vector2 realIndex = GetRealIndexAtMousePos(new Vector2(e.X, e.Y));
					SelectIndex(realIndex);
				}
				else
				{
					Point2 thisIndex = GetClosestIndexAtMousePos(new Vector2(e.X, e.Y));
					SelectIndex(thisIndex.Vector2);
				}
				// Forces a paint now, so the marker keeps up with fast drags.
				Update();
			}
		}
		
		void AngleControl_SizeChanged(object sender, EventArgs e)
		{
		}
		
		// Is there an overlap constraint?
		public OverlapConstraint GetOverlapConstraint()
		{
			// Needs at least two selected strokes. The pair is ordered by ID so the constraint is
			// always stored on the lower-ID stroke and keyed by the higher-ID one, whichever order
			// the strokes were selected in; returns null when no constraint exists yet.
			Stroke overPart = Program.window.SelectedStrokes[0];
			Stroke underPart = Program.window.SelectedStrokes[1];
			
			if(overPart.ID < underPart.ID)
				Tools.Swap(ref underPart, ref overPart);
			
			return underPart.overlapConstraints.FirstOrDefault(oc => oc.overPart == overPart);
		}
		
		public OverlapConstraint GetOrGenerateOverlapConstraint()
		{
			OverlapConstraint result = GetOverlapConstraint();
			
			// Not there? Create it!
			if(result == null)
			{
				// Uses the same ID ordering as GetOverlapConstraint so that a later lookup finds
				// this new constraint.
				result = new OverlapConstraint();
				Stroke overPart = Program.window.SelectedStrokes[0];
				Stroke underPart = Program.window.SelectedStrokes[1];
				
				if(overPart.ID < underPart.ID)
					Tools.Swap(ref underPart, ref overPart);
				
				result.underPart = underPart;
				result.overPart = overPart;
				
				// Registered only on the lower-ID stroke; the higher-ID stroke holds no reference
				// to it.
				underPart.overlapConstraints.Add(result);
			}
			
			return result;
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			Vector2 thisSize = new Vector2(Width, Height);
			
			// Convert to real CSys
			e.Graphics.TranslateTransform(0, Height);
			// After this flip, drawing uses upward Y, which matches the negated Y from the mouse
			// conversions.
			e.Graphics.ScaleTransform(1, -1);
			
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			
			// Draw points of grid
			e.Graphics.TranslateTransform((float)ScreenOrigin.X, (float)ScreenOrigin.Y);
			// Skips the columns and rows drawn as black lines below so no dots overlap them. With
			// columns 0 to 40, the lines are at 0, 20 and 40, because Min/2 is also 0.
			for(int x = RenderGridMin.X; x <= RenderGridMax.X; x++)
			{
				for(int y = RenderGridMin.Y; y <= RenderGridMax.Y; y++)
				{
					if(x == RenderGridMin.X || x == RenderGridMin.X / 2 || x == 0 || x == RenderGridMax.X || x == RenderGridMax.X / 2 || y == RenderGridMin.Y || y == 0 || y == RenderGridMax.Y)
						continue;
					Vector2 fPoint = new Vector2(x, y) * Spacing;
					e.Graphics.FillRectangle(Brushes.Gray, new Rectangle(
						(int)Math.Round(fPoint.X-1), (int)Math.Round(fPoint.Y-2), 2, 2
					));
				}
			}
			
			// Draw tick marks
			for(int x = RenderGridMin.X; x <= RenderGridMax.X; x++)
			{
				Pen aTickPen;
				// Only the axis columns get a line; the gray pen assigned in the else branch is
				// never drawn with.
				if(x == RenderGridMin.X || x == RenderGridMin.X / 2 || x == 0 || x == RenderGridMax.X || x == RenderGridMax.X / 2)
				{
					aTickPen = Pens.Black;
					e.Graphics.DrawLine(aTickPen, (new Vector2(x * Spacing.X, RenderGridMin.Y * Spacing.Y)).DrawingPoint, (new Vector2(x * Spacing.X, RenderGridMax.Y * Spacing.Y)).DrawingPoint);
				}
				else
					aTickPen = Pens.DarkGray;
			}
			List<double> xTicks = new List<double>();
			for(int y = RenderGridMin.Y; y <= RenderGridMax.Y; y++)
			{
				Pen aTickPen;
				if(y == RenderGridMin.Y || y == 0 || y == RenderGridMax.Y)
				{
					aTickPen = Pens.Black;
					e.Graphics.DrawLine(aTickPen, (new Vector2(RenderGridMin.X * Spacing.X, y * Spacing.Y)).DrawingPoint, (new Vector2(RenderGridMax.X * Spacing.X, y * Spacing.Y)).DrawingPoint);
				}
				else
					aTickPen = Pens.DarkGray;
			}
			
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			
			// The grid is drawn even before the main window exists; the overlays need it.
			if(Program.window == null)
				return;
			
			// Show visibility
			if(Program.window.SelectedStrokes.Count == 1)
			{
				if(Program.window.angleControlPanel.controlsTabControl.SelectedTab == Program.window.angleControlPanel.orientationTabPage)
				{
					// Each block fills the cell from its index one step down, spanning x to x+1
					// and y-1 to y in grid units.
					foreach(Point2 ivec in Program.window.SelectedStrokes[0].hysteresisBlocks)
					{
						e.Graphics.FillRectangle(Brushes.LightGray, new Rectangle(
							((ivec.Vector2 - new Vector2(0, 1)) * Spacing).DrawingPoint, Spacing.Size
						));
					}
					
					if(Program.window.SelectedStrokes[0].FindFrame(Program.CurrentFrame) != null)
					{
						InterpolationGroup pg = Program.window.SelectedStrokes[0].FindFrame(Program.CurrentFrame).pointGroup;
						
						// The triangulation highlight appears only when the selection is not on a
						// key point. An edge through the point wins over a containing triangle; if
						// neither is found, the edge nearest by squared distance is used.
						if(pg.points.All(p => p.index != currentIndex.Point2))
						{
							Contour2 triangle = pg.triangulation.contours.FirstOrDefault(t => t.vertices.Count == 3 && t.TriContainsPoint(currentIndex));
							Edge2 edgeLine = pg.triangulation.edges.FirstOrDefault(e2 => e2.LineSegment2.ContainsPoint(currentIndex));
							if(edgeLine == null && triangle == null && pg.triangulation.edges.Count > 0)
								edgeLine = pg.triangulation.edges.ArgMin(e2 => e2.LineSegment2.NearestPointOnSegment(currentIndex).DistanceSq(currentIndex));
							
							if(edgeLine != null)
							{
								e.Graphics.DrawLine(Pens.CornflowerBlue, (edgeLine.a.pos * Spacing).DrawingPoint, (edgeLine.b.pos * Spacing).DrawingPoint);
							}
							else if(triangle != null)
							{
								foreach(Edge2 edge in triangle.edges)
								{
									e.Graphics.DrawLine(Pens.CornflowerBlue, (edge.a.pos * Spacing).DrawingPoint, (edge.b.pos * Spacing).DrawingPoint);
								}
							}
						}
						
						// Quarter of the smaller spacing, rounded, then doubled, which keeps the
						// width even. A spacing of 10 gives 2.5, which Math.Round's default
						// banker's rounding takes to 2, so the width is 4.
						double keyViewWidth = Math.Round(Math.Min(Spacing.X, Spacing.Y) * 0.5 * 0.5) * 2;
						
						foreach(KeyView pt in pg.points)
						{
							Pen kpPen;
							Brush kpBrush;
							// Primary key views are drawn red on salmon, all others gray.
							if(pt.type == KeyView.Type.Primary)
							{
								kpPen = Pens.Red;
								kpBrush = Brushes.Salmon;
							}
							else
							{
								kpPen = Pens.Gray;
								kpBrush = Brushes.LightGray;
							}
							e.Graphics.FillRectangle(kpBrush, new Rectangle((pt.index.Vector2 * Spacing - new Vector2(keyViewWidth / 2, keyViewWidth / 2)).DrawingPoint, new Vector2( keyViewWidth, keyViewWidth).Size));
							e.Graphics.DrawRectangle(kpPen, new Rectangle((pt.index.Vector2 * Spacing - new Vector2(keyViewWidth / 2, keyViewWidth / 2)).DrawingPoint, new Vector2(keyViewWidth, keyViewWidth).Size));
						}
					}
				}
				else
				{
					// Any tab other than the orientation tab shows the stroke's visibility
					// constraint instead.
					VisibilityConstraint vc = Program.window.SelectedStrokes[0].visibilityConstraint;
					
					foreach(MelsaTor.Polygon cp in vc.togglePolygons)
					{
						foreach(Edge2 edge in cp.edges)
						{
							e.Graphics.DrawLine(Pens.Black, (edge.a.pos * Spacing).DrawingPoint, (edge.b.pos * Spacing).DrawingPoint);
						}
						
						double cpVertexWidth = Math.Round(Math.Min(Spacing.X, Spacing.Y) * 0.5 * 0.5) * 2;
						
						Pen cpPen;
						Brush cpBrush;
						// Vertex colours depend only on the constraint's default type, not on the
						// individual polygon.
						if(vc.defaultType == VisibilityConstraint.DefaultVisibility.Visible)
						{
							cpPen = Pens.Red;
							cpBrush = Brushes.Salmon;
						}
						else
						{
							cpPen = Pens.Green;
							cpBrush = Brushes.LightGreen;
						}
						foreach(Vertex2 vertex in cp.vertices)
						{
							e.Graphics.FillRectangle(cpBrush, new Rectangle((vertex.pos * Spacing - new Vector2(cpVertexWidth / 2, cpVertexWidth / 2)).DrawingPoint, new Vector2( cpVertexWidth, cpVertexWidth).Size));
							e.Graphics.DrawRectangle(cpPen, new Rectangle((vertex.pos * Spacing - new Vector2(cpVertexWidth / 2, cpVertexWidth / 2)).DrawingPoint, new Vector2(cpVertexWidth, cpVertexWidth).Size));
						}
					}
					
					double tickViewWidth = 4;
					// Tests every index, including the axis ones skipped when drawing dots,
					// against the orientation the grid gives for it.
					for(int x = RenderGridMin.X; x <= RenderGridMax.X; x++)
					{
						for(int y = RenderGridMin.Y; y <= RenderGridMax.Y; y++)
						{
							Point2 index = new Point2(x, y);
							bool visibleAtOrientation = vc.VisibleAtOrientation(grid.GetOrientationAtIndex(index));
							
							Brush brush;
							if(visibleAtOrientation)
								brush = Brushes.Green;
							else
								brush = Brushes.Red;
							
							e.Graphics.FillRectangle(brush, new Rectangle(
								(index.Vector2 * Spacing - new Vector2(tickViewWidth / 2, tickViewWidth / 2)).DrawingPoint, new Vector2(tickViewWidth, tickViewWidth).Size
							));
						}
					}
				}
			}
			// What depth should these two selected strokes be for that tick?
			else if(Program.window.SelectedStrokes.Count == 2 && Program.window.angleControlPanel.controlsTabControl.SelectedTab == Program.window.angleControlPanel.overlapTabPage)
			{
				{
					// Same ID ordering as GetOverlapConstraint, so the colours do not depend on
					// selection order.
					Stroke overPart = Program.window.SelectedStrokes[0];
					Stroke underPart = Program.window.SelectedStrokes[1];
					
					if(overPart.ID < underPart.ID)
						Tools.Swap(ref underPart, ref overPart);
					
					List<Stroke> overlapperStrokes = Program.window.AllStrokes;
					if(overPart != null && underPart != null)
					{
						double tickViewWidth = 4;
						for(int x = RenderGridMin.X; x <= RenderGridMax.X; x++)
						{
							for(int y = RenderGridMin.Y; y <= RenderGridMax.Y; y++)
							{
								Point2 index = new Point2(x, y);
								// Sorts all strokes by depth once per index, so one paint does as
								// many sorts as there are indices, for example 861 for a 41 by 21
								// grid.
								List<Stroke> sortedStrokes = Program.window.SortByDepth(overlapperStrokes, index.Vector2);
								// Green when the higher-ID stroke comes later in the sorted list
								// than the lower-ID one, red otherwise.
								bool overlapperDeeper = sortedStrokes.IndexOf(overPart) > sortedStrokes.IndexOf(underPart);
								
								Brush brush;
								if(overlapperDeeper)
									brush = Brushes.Green;
								else
									brush = Brushes.Red;
								
								e.Graphics.FillEllipse(brush, new Rectangle(
									(index.Vector2 * Spacing - new Vector2(tickViewWidth / 2, tickViewWidth / 2)).DrawingPoint, new Vector2(tickViewWidth, tickViewWidth).Size
								));
							}
						}
						
						// Lookup is the same as GetOverlapConstraint but never creates a
						// constraint; with none present only the dots are drawn.
						OverlapConstraint oc = underPart.overlapConstraints.FirstOrDefault(oc2 => oc2.overPart == overPart);
						if(oc != null)
						{
							foreach(MelsaTor.Polygon cp in oc.overPolygons)
							{
								foreach(Edge2 edge in cp.edges)
								{
									e.Graphics.DrawLine(Pens.Black, (edge.a.pos * Spacing).DrawingPoint, (edge.b.pos * Spacing).DrawingPoint);
								}
								
								double cpVertexWidth = Math.Round(Math.Min(Spacing.X, Spacing.Y) * 0.5 * 0.5) * 2;
								
								// Over polygons get green vertices and under polygons red ones, so
								// the two sets can be told apart.
								Pen cpPen = Pens.Green;
								Brush cpBrush = Brushes.LightGreen;
								foreach(Vertex2 vertex in cp.vertices)
								{
									e.Graphics.FillRectangle(cpBrush, new Rectangle((vertex.pos * Spacing - new Vector2(cpVertexWidth / 2, cpVertexWidth / 2)).DrawingPoint, new Vector2( cpVertexWidth, cpVertexWidth).Size));
									e.Graphics.DrawRectangle(cpPen, new Rectangle((vertex.pos * Spacing - new Vector2(cpVertexWidth / 2, cpVertexWidth / 2)).DrawingPoint, new Vector2(cpVertexWidth, cpVertexWidth).Size));
								}
							}
							
							foreach(MelsaTor.Polygon cp in oc.underPolygons)
							{
								foreach(Edge2 edge in cp.edges)
								{
									e.Graphics.DrawLine(Pens.Black, (edge.a.pos * Spacing).DrawingPoint, (edge.b.pos * Spacing).DrawingPoint);
								}
								
								double cpVertexWidth = Math.Round(Math.Min(Spacing.X, Spacing.Y) * 0.5 * 0.5) * 2;
								
								Pen cpPen = Pens.Red;
								Brush cpBrush = Brushes.Salmon;
								foreach(Vertex2 vertex in cp.vertices)
								{
									e.Graphics.FillRectangle(cpBrush, new Rectangle((vertex.pos * Spacing - new Vector2(cpVertexWidth / 2, cpVertexWidth / 2)).DrawingPoint, new Vector2( cpVertexWidth, cpVertexWidth).Size));
									e.Graphics.DrawRectangle(cpPen, new Rectangle((vertex.pos * Spacing - new Vector2(cpVertexWidth / 2, cpVertexWidth / 2)).DrawingPoint, new Vector2(cpVertexWidth, cpVertexWidth).Size));
								}
							}
						}
					}
				}
			}
			
			// Show currentIndex
			{
				// Drawn last, so it appears above every overlay.
				Vector2 relativeCenter = currentIndex * Spacing;
				
				// Square half-width is 0.325 of the smaller spacing; with a spacing of 10 it spans
				// 6.5 grid pixels on each side.
				double selectionRadius = Math.Min(Spacing.X, Spacing.Y) * 0.5 * 0.5 * 1.3;
				
				Vector2 innerSize = new Vector2(selectionRadius, selectionRadius);
				e.Graphics.DrawRectangle(Pens.Red, new Rectangle((relativeCenter - innerSize).DrawingPoint, (innerSize*2).Size));
			}
		}
	}
}
