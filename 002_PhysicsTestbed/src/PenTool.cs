/*
 * Implements a pen tool that creates and edits spline strokes with left clicks in the view. It
 * keeps continuingStroke, the stroke instance whose open spline receives new end handles. That
 * instance is dropped when the angle changes, when the tool is enabled, or when it no longer
 * matches the current frame, orientation or selection. A press closes the spline, starts a new
 * one, deletes or resumes at a handle, inserts a handle on the curve, or appends a handle. After
 * each edit the spline's polygon is regenerated and passed back through ReceiveSpline with the
 * current frame and orientation.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MelsaTor;

namespace PhysicsTestbed
{
  public class PenTool : Tool
  {
    public const double REDRAW_DISTANCE_CUTOFF = 30d;
    public const double REDRAW_ENDS_DISTANCE_CUTOFF = 200d;
    
    /// <summary>
    /// Null means the next append has no target; it is set only after creating a spline or clicking
    /// an open spline's end handle.
    /// </summary>
    public StrokeInstance continuingStroke = null;
    
    /// <summary>
    /// Screen-space distances divided by zoom to get world units. Example: at zoom 2, CLOSED_CUTOFF
    /// 10 becomes 5 world units from the first handle.
    /// </summary>
    public const double CLOSED_CUTOFF = 10;
    public const double HANDLE_EDIT_DISTANCE = 10;
    
    /// <summary>
    /// Must run before use so that angle changes clear continuingStroke.
    /// </summary>
    public override void Initialize()
    {
      Program.window.angleControlPanel.angleControl.AngleChanged += new AngleChangedDelegate(angleControl_AngleChanged);
    }
    private void angleControl_AngleChanged()
    {
      continuingStroke = null;
    }
    
    /// <summary>
    /// Acts only on press; the branches are tried in order and the view is invalidated at the end
    /// of every path.
    /// </summary>
    public override void LmbDown(InputHandler input)
    {
      if (Enabled)
      {
        // Discards a stale continuingStroke if the frame or orientation changed, the stroke was
        // deselected, its stroke frame or spline is missing, or the stroke frame has no key at the
        // current orientation.
        if (this.continuingStroke != null)
          if (this.continuingStroke.frame != Program.CurrentFrame
             || !Program.window.SelectedStrokes.Contains(this.continuingStroke.stroke)
             || this.continuingStroke.orientation != Program.CurrentOrientation
             || continuingStroke.strokeFrame == null
             || continuingStroke.strokeFrame.pointGroup.FindPoint(Program.CurrentOrientation) == null
             || continuingStroke.spline == null)
          {
            this.continuingStroke = null;
          }

        // Closing needs at least two handles; a click near the first handle closes the spline and
        // ends continuation.
        if (this.continuingStroke != null && this.continuingStroke.spline.handles.Count > 1)
        {
          if (input.MouseWorldPos.Distance(continuingStroke.spline.handles[0].position) < CLOSED_CUTOFF / input.Zoom)
          {
            continuingStroke.spline.Closed = true;
            continuingStroke.spline.GeneratePolygon();
            continuingStroke.ReceiveSpline(continuingStroke.spline, Program.CurrentFrame, Program.window.angleControlPanel.angleControl.CurrentOrientation);

            this.continuingStroke = null;
            // Skips the create and edit branches but still reaches the final InvalidateView.
            goto skiplabel;
          }
        }
        
        // A new spline is started when nothing is selected or every selected instance is
        // non-primary.
        if (Program.window.SelectedStrokes.Count == 0 || Program.window.SelectedStrokeInstances.All(s => !s.primary))
        {
          Spline s = new Spline();
          Spline.Handle h = s.AddHandle(input.MouseWorldPos);
          // Exact comparison, so Alt alone makes the handle linear, while Alt with Shift or Ctrl
          // does not.
          if (Control.ModifierKeys == Keys.Alt)
            h.smoothingType = Spline.SmoothingType.Linear;
          s.Closed = false;
          s.GeneratePolygon();

          // A single selected non-primary instance receives the new spline itself; instances are
          // rebuilt before it becomes the continuation target.
          if (Program.window.SelectedStrokeInstances.Count == 1 && Program.window.SelectedStrokeInstances.All(s2 => !s2.primary))
          {
            Program.window.SelectedStrokeInstances[0].ReceiveSpline(s, Program.CurrentFrame, Program.window.angleControlPanel.angleControl.CurrentOrientation);
            Program.window.RebuildStrokeInstances();
            
            this.continuingStroke = Program.window.SelectedStrokeInstances[0];
          }
          else
          {
            // Otherwise a new stroke inside a new billboard is added and made the sole selection.
            // The rebuild must precede First, which throws if no instance refers to the new
            // stroke.
            Stroke stroke = new Stroke();
            Billboard b = new Billboard();
            b.AddStroke(stroke);
            Program.window.AddPart(b);
            
            stroke.ReceiveSpline(s, Program.CurrentFrame, Program.window.angleControlPanel.angleControl.CurrentOrientation);
            
            Program.window.SelectedStrokes.Clear();
            Program.window.SelectedStrokes.Add(stroke);
            Program.window.UpdateSelectedStrokes();
            Program.window.RebuildStrokeInstances();
            
            this.continuingStroke = Program.window.StrokeInstances.First(si => si.stroke == stroke);
          }

          Program.window.angleControlPanel.InvalidateRenderBox();
        }
        else
        {
          if (Program.window.SelectedSplines.Any(s => s.handles.Any(h => h.position.Distance(input.MouseWorldPos) < HANDLE_EDIT_DISTANCE / input.Zoom)))
          {
            // Picks the closest handle across all selected instances, comparing squared distances.
            var closestHandle = Program.window.SelectedStrokeInstances.SelectMany(s => s.handles).ArgMin(h => h.handle.position.DistanceSq(input.MouseWorldPos));
            // Reversing makes the clicked first handle the last one, so later appends extend from
            // the end the user clicked.
            if (closestHandle.strokeInstance.spline.Closed == false && closestHandle.handle == closestHandle.strokeInstance.spline.handles.First())
            {
              this.continuingStroke = closestHandle.strokeInstance;
              closestHandle.strokeInstance.spline.Reverse();
              this.continuingStroke.ReceiveSpline(closestHandle.strokeInstance.spline, Program.CurrentFrame, Program.CurrentOrientation);
            }
            else if (closestHandle.strokeInstance.spline.Closed == false && closestHandle.handle == closestHandle.strokeInstance.spline.handles.Last())
            {
              this.continuingStroke = closestHandle.strokeInstance;
            }
            else
            {
              // Clicking a middle handle, or any handle of a closed spline, deletes it; an emptied
              // spline is replaced by null on the stroke.
              closestHandle.strokeInstance.spline.RemoveHandle(closestHandle.handle);
              
              if (closestHandle.strokeInstance.spline.handles.Count == 0)
                closestHandle.strokeInstance.stroke.ReceiveSpline(null, Program.CurrentFrame, Program.CurrentOrientation);
              else
              {
                closestHandle.strokeInstance.spline.GeneratePolygon();
                closestHandle.strokeInstance.stroke.ReceiveSpline(closestHandle.strokeInstance.spline, Program.CurrentFrame, Program.CurrentOrientation);
              }
              
              Program.window.InvalidateView();
            }
          }
          else if (Program.window.SelectedSplines.Any(s => s.SmoothPolygon.Distance(input.MouseWorldPos) * Program.window.viewPanel.Zoom < HANDLE_EDIT_DISTANCE))
          {
            var closestStrokeInstance = Program.window.SelectedStrokeInstances.Where(s => s.spline != null).ArgMin(s => s.spline.SmoothPolygon.Distance(input.MouseWorldPos));
            Spline.Handle newHandleBefore = null;
            // The out parameter receives the handle that starts the curve span nearest the click.
            closestStrokeInstance.spline.Distance(input.MouseWorldPos, out newHandleBefore);
            
            // A hit near the end of an open spline extends it through continuingStroke instead of
            // inserting; without a continuation nothing is added.
            if (newHandleBefore == closestStrokeInstance.spline.handles.Last() && !closestStrokeInstance.spline.Closed)
            {
              if (continuingStroke != null && continuingStroke.spline != null)
              {
                Spline.Handle newHandle = this.continuingStroke.spline.AddHandle(input.MouseWorldPos);
                if (Control.ModifierKeys == Keys.Alt)
                  newHandle.smoothingType = Spline.SmoothingType.Linear;
                continuingStroke.spline.GeneratePolygon();
                continuingStroke.ReceiveSpline(continuingStroke.spline, Program.CurrentFrame, Program.window.angleControlPanel.angleControl.CurrentOrientation);
              }
            }
            else
            {
              // Inserts at the nearest curve point, after newHandleBefore.
              closestStrokeInstance.spline.InsertHandle(closestStrokeInstance.spline.SmoothPolygon.ClosestPointOnEdge(input.MouseWorldPos), newHandleBefore);
              closestStrokeInstance.spline.GeneratePolygon();
              
              closestStrokeInstance.ReceiveSpline(closestStrokeInstance.spline, Program.CurrentFrame, Program.CurrentOrientation);
              
              Program.window.InvalidateView();
            }
          }
          else if (continuingStroke != null && continuingStroke.spline != null)
          {
            Spline.Handle newHandle = this.continuingStroke.spline.AddHandle(input.MouseWorldPos);
            if (Control.ModifierKeys == Keys.Alt)
              newHandle.smoothingType = Spline.SmoothingType.Linear;
            continuingStroke.spline.GeneratePolygon();
            continuingStroke.ReceiveSpline(continuingStroke.spline, Program.CurrentFrame, Program.window.angleControlPanel.angleControl.CurrentOrientation);
          }
        }
        
        skiplabel:
        
        Program.window.InvalidateView();
      }
    }

    /// <summary>
    /// Pen edits happen only on press, so move and release do nothing.
    /// </summary>
    public override void MouseMove(InputHandler input)
    {
    }
    
    public override void LmbUp (InputHandler input)
    {
    }
    
    public override void OnEnable()
    {
      Program.window.viewPanel.renderBox.Cursor = Cursors.UpArrow;
      // Cleared so enabling the tool never resumes an earlier stroke.
      this.continuingStroke = null;
    }
    public override void OnDisable()
    {
      // Only the cursor is restored; continuingStroke is cleared on the next enable.
      Program.window.viewPanel.renderBox.Cursor = Cursors.Default;
    }
    
    public void Render()
    {
    }
  }
}
