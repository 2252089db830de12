/*
 * Single-precision copy of Plane, using Vector3f, float offset and Matrix4x4f, with the same
 * factories, tests and axis frame but no line intersection. The plane is held as n·p + d = 0 with
 * n normalized by the factories. Origin solves one coordinate at a time, trying Y, then X, then Z,
 * taking the first whose normal component is above 0.1. The side and on-plane tests use the cosine
 * between n and the direction from Origin. Being float, the 0.00001 tolerances come close to
 * single precision.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MelsaTor {
  public class Planef {
    public Vector3f n = Vector3f.ZERO;
    public float d;

    public enum Side {
      Positive = 0, Negative = 1, OnPlane = 2
    }

    public Vector3f Origin {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get {
        if(Math.Abs(n.Y) > 0.1)
          return new Vector3f(0, -d / n.Y, 0);
        if(Math.Abs(n.X) > 0.1)
          return new Vector3f(-d / n.X, 0, 0);
        return new Vector3f(0, 0, -d / n.Z);
      }
    }

    public Planef() {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Planef FromPointAndNormal(Vector3f p, Vector3f n) {
      Planef ret = new Planef();
      ret.n = n.NormalizedCopy();
      // The offset d is chosen so that n·p + d equals zero at p.
      ret.d = -(ret.n.Dot(p));
      return ret;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Planef FromThreePoints(Vector3f p0, Vector3f p1, Vector3f p2) {
      return FromPointAndNormal(p0, (p1 - p0).CrossProduct(p2 - p0));
    }

    public bool PointLiesOnPlane(Vector3f point) {
      // The distance check comes first, so points next to Origin pass without normalizing a
      // near-zero vector.
      if(Origin.Distance(point) < 0.00001) return true;
      Vector3f toP = point - Origin;
      return Math.Abs(toP.NormalizedCopy().Dot(n)) < 0.00001;
    }
    public bool PointLiesOnPlane2(Vector3f point) {
      if(Origin.Distance(point) < 0.001) return true;
      Vector3f toP = point - Origin;
      return Math.Abs(toP.NormalizedCopy().Dot(n)) < 0.001;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Side OnSide(Vector3f position) {
      Vector3f toP = position - Origin;
      float toPproj = toP.NormalizedCopy().Dot(n);
      // A cosine below 0.00001 counts as on the plane; otherwise its sign gives the side.
      if(Math.Abs(toPproj) < 0.00001) return Side.OnPlane;
      if(toPproj > 0) return Side.Positive;
      return Side.Negative;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool AllOnOneSide(IEnumerable<Vector3f> positions, out Side side) {
      // The side locks to the first off-plane point; any later point on the other side returns
      // false at once.
      side = Side.OnPlane;
      foreach(Vector3f position in positions) {
        Side cur = OnSide(position);
        if(cur == Side.OnPlane) continue;
        if(side == Side.OnPlane) side = cur;
        else {
          if(cur != side) return false;
        }
      }
      return true;
    }

    //Returns true if all points are on the same side (including on) of the plane.
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool AllOnOneSide(IEnumerable<Vector3f> positions) {
      Side side;
      return AllOnOneSide(positions, out side);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void GenerateAxes(out Vector3f x, out Vector3f y, out Vector3f z) {
      z = n;
      y = z.CrossProduct(Vector3f.UNIT_X);
      // The fallback to Y avoids a near-zero cross product when n lies almost along X.
      if(y.LengthSq() < 0.001)
        y = z.CrossProduct(Vector3f.UNIT_Y);
      y = y.NormalizedCopy();
      x = y.CrossProduct(z).NormalizedCopy();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Matrix4x4f GenerateProjectionIntoPlaneSpace() {
      Vector3f axis0, axis1, axis2;
      GenerateAxes(out axis0, out axis1, out axis2);
      return new Matrix4x4f(axis0, axis1, axis2).Transpose;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Coplanar(Planef r) {
      // Nearly identical normals are needed, so planes with flipped normals are not coplanar.
      return n.Distance(r.n) < 1e-8 && PointLiesOnPlane(r.Origin);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector3f ProjectPointOntoPlane(Vector3f pos) {
      // The point moves along n by its signed distance to the plane, which assumes a unit normal.
      return pos + (Origin - pos).Dot(n) * n;
    }
  }
}
