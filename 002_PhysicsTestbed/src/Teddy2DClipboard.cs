/*
 * Holds one copied set of selected stroke instances, with the frame and orientation current at
 * copy time. On paste it acts one of three ways. In another frame, it gets the source frame's
 * primary key views where none exists. At another orientation in the same frame, each spline is
 * shifted to line up. At the same frame and orientation, it gets new strokes in new billboards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelsaTor;

namespace PhysicsTestbed
{
	public static class Teddy2DClipboard
	{
		public class KeyViewContents
		{
			public List<StrokeInstance> strokeInstances;
			public Orientation sourceOrientation;
			public int sourceFrame;
		}

		/// <summary>
		/// Typed as object; Paste acts only when it holds a KeyViewContents.
		/// </summary>
		public static object Contents = null;

		public static void Copy()
		{
			Contents = new KeyViewContents
			{
				strokeInstances = new List<StrokeInstance>(Program.window.SelectedStrokeInstances),
				sourceOrientation = Program.CurrentOrientation,
				sourceFrame = Program.CurrentFrame
			};
			Program.window.InvalidateView();
			Program.window.angleControlPanel.InvalidateRenderBox();
		}

		public static void Paste()
		{
			if (Contents is KeyViewContents)
			{
				KeyViewContents kvc = Contents as KeyViewContents;
				// The frame check comes first, so a copy made at another frame never takes the
				// orientation branch, even when the orientation also differs.
				if (kvc.sourceFrame != Program.CurrentFrame)
				{
					foreach (StrokeInstance instance in kvc.strokeInstances)
					{
						StrokeFrame sourceFrame = instance.stroke.frames.FirstOrDefault((f) => { return f.frameNo == kvc.sourceFrame; });
						if (sourceFrame != null)
						{
							StrokeFrame targetFrame = instance.stroke.frames.FirstOrDefault((f) => { return f.frameNo == Program.CurrentFrame; });
							foreach (KeyView kv in sourceFrame.pointGroup.points)
							{
								if (kv.type == KeyView.Type.Primary)
								{
									// Key views already at the same orientation in the target
									// frame are kept, not overwritten.
									if (targetFrame == null || targetFrame.pointGroup.FindPoint(kv.Orientation) == null)
									{
										Spline newSpline = new Spline(kv.spline);
										instance.stroke.ReceiveSpline(newSpline, Program.CurrentFrame, kv.Orientation);
									}
								}
							}
						}
					}
				}
				else if (kvc.sourceOrientation != Program.CurrentOrientation)
				{
					// translate copied strokes to line them up with the original source...
					// without affecting their neighbors.
					foreach (StrokeInstance instance in kvc.strokeInstances)
					{
						if (instance.spline != null)
						{
							// A stroke without a part is first given a new billboard, since the
							// rendered polygon comes from the owning part.
							if (instance.stroke.OwnerPart == null)
							{
								Billboard parent = new Billboard();
								Program.window.AddPart(parent);
								parent.AddStroke(instance.stroke);
							}
							Polygon newRendered = instance.stroke.OwnerPart.GenerateRenderedPolygon(instance.stroke, Program.CurrentOrientation);
							// The offset is between the first contours' centres of mass. For
							// example, a new centre of (10,4) minus an old one of (7,4) gives a
							// move of (3,0).
							Vector2 movement = newRendered.contours[0].CenterOfMass - instance.renderedPolygon.contours[0].CenterOfMass;
							Spline spline = new Spline(instance.spline);
							spline.ApplyTransformation(Matrix4x4.TranslationMatrix(new Vector3(movement, 0)));
							instance.stroke.ReceiveSpline(spline, Program.CurrentFrame, Program.CurrentOrientation);
						}
					}
				}
				else
				{
					foreach (StrokeInstance instance in kvc.strokeInstances)
					{
						Stroke newStroke = new Stroke();
						Billboard parent = new Billboard();
						parent.AddStroke(newStroke);
						Program.window.AddPart(parent);
						foreach (StrokeFrame sf in instance.stroke.frames)
						{
							foreach (KeyView kv in sf.pointGroup.points)
							{
								if (kv.type == KeyView.Type.Primary)
								{
									Spline newSpline = new Spline(kv.spline);
									newStroke.ReceiveSpline(newSpline, sf.frameNo, kv.Orientation);
								}
							}
						}
					}
				}
				Program.window.InvalidateView();
				Program.window.angleControlPanel.InvalidateRenderBox();
			}
		}
	}
}
