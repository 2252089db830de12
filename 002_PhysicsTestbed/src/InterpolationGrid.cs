/*
 * Maps integer grid cells to orientations and back; the cells are centred on zero and run from Min
 * to Max. The X index sets a rotation about Y spanning ±π, and the Y index sets a rotation about X
 * spanning ±π/2.
 */
using System;
using MelsaTor;

namespace PhysicsTestbed
{
	public class InterpolationGrid
	{
		public Point2 Max;
		public Point2 Min;

		public InterpolationGrid(int width, int height)
		{
			// Integer division, so a width of 21 gives a Max.X of 10.
			Max = new Point2(width / 2, height / 2);
			Min = -Max;
		}

		public Orientation GetOrientationAtIndex(Vector2 index)
		{
			double x = index.X / Max.X * Math.PI;
			double y = index.Y / Max.Y * Math.PI / 2;
			Matrix4x4 rotX = Matrix4x4.RotationMatrixX(y);
			Matrix4x4 rotY = Matrix4x4.RotationMatrixY(x);
			return new Orientation(rotX * rotY);
		}

		public Orientation GetOrientationAtIndex(Point2 index)
		{
			return GetOrientationAtIndex(index.Vector2);
		}

		public Orientation GetClosestIndexOrientation(Orientation o)
		{
			return this.GetOrientationAtIndex(GetIndexAtOrientation(o));
		}

		public Vector2 GetFractionalIndexAtOrientation(Orientation o)
		{
			Vector3 rotations = o.RotationAngles;
			double x = rotations.X;
			double y = rotations.Y;
			double indexX = y * Max.X / Math.PI;
			double indexY = x * Max.Y / (Math.PI / 2);
			return new Vector2(indexX, indexY);
		}

		public Point2 GetIndexAtOrientation(Orientation o)
		{
			Vector2 fractionalIndex = GetFractionalIndexAtOrientation(o);
			// Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
			return new Point2((int)Math.Round(fractionalIndex.X), (int)Math.Round(fractionalIndex.Y));
		}
	}
}
