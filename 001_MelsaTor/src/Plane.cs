/*
 * Represents a plane in double precision as a normal n and offset d, with n·p + d = 0 for points p
 * on the plane. The factories normalize the normal, and the other members rely on that. Origin
 * works out one point on the plane, and the on-plane and side tests compare the normalized
 * direction from that point against n, so their tolerances are on the angle rather than the
 * distance. GenerateAxes builds an orthonormal frame around n for the projection matrix.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MelsaTor {
  public class Plane {
    public Vector3 n = Vector3.ZERO;
    public double d;

    public enum Side {
      Positive = 0, Negative = 1, OnPlane = 2
    }

    public Vector3 Origin {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get {
        // A coordinate is solved only when its normal component is above 0.1, which avoids
        // dividing by a component near zero. For example, n = (0,1,0) and d = -2 give (0,2,0).
        if(Math.Abs(n.Y) > 0.1)
          return new Vector3(0, -d / n.Y, 0);
        if(Math.Abs(n.X) > 0.1)
          return new Vector3(-d / n.X, 0, 0);
        return new Vector3(0, 0, -d / n.Z);
      }
    }

    public Plane() {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Plane FromPointAndNormal(Vector3 p, Vector3 n) {
      Plane ret = new Plane();
      ret.n = n.NormalizedCopy();
      // Setting d = -n·p makes p satisfy n·p + d = 0.
      ret.d = -(ret.n.Dot(p));
      return ret;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Plane FromThreePoints(Vector3 p0, Vector3 p1, Vector3 p2) {
      // The normal points along the winding p0→p1→p2; collinear points give a zero cross product.
      return FromPointAndNormal(p0, (p1 - p0).CrossProduct(p2 - p0));
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool PointLiesOnPlane(Vector3 point) {
      // The distance check comes first and catches points at or near Origin before the vector from
      // Origin is normalized.
      if(Origin.Distance(point) < 0.00001) return true;
      Vector3 toP = point - Origin;
      return Math.Abs(toP.NormalizedCopy().Dot(n)) < 0.00001;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool PointLiesOnPlane2(Vector3 point) {
      // The same test as PointLiesOnPlane, with a looser tolerance of 0.001.
      if(Origin.Distance(point) < 0.001) return true;
      Vector3 toP = point - Origin;
      return Math.Abs(toP.NormalizedCopy().Dot(n)) < 0.001;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Side OnSide(Vector3 position) {
      Vector3 toP = position - Origin;
      double toPproj = toP.NormalizedCopy().Dot(n);
      if(Math.Abs(toPproj) < 0.00001) return Side.OnPlane;
      if(toPproj > 0) return Side.Positive;
      return Side.Negative;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool AllOnOneSide(IEnumerable<Vector3> positions, out Side side) {
      // The side starts as OnPlane and locks to the first side found off the plane. Points on the
      // plane are skipped, so an empty or fully on-plane input returns true with OnPlane.
      side = Side.OnPlane;
      foreach(Vector3 position in positions) {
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
    public bool AllOnOneSide(IEnumerable<Vector3> positions) {
      Side side;
      return AllOnOneSide(positions, out side);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void GenerateAxes(out Vector3 x, out Vector3 y, out Vector3 z) {
      z = n;
      y = z.CrossProduct(Vector3.UNIT_X);
      // If n is nearly parallel to X, crossing with X gives almost nothing, so Y is used instead.
      if(y.LengthSq() < 0.001)
        y = z.CrossProduct(Vector3.UNIT_Y);
      y = y.NormalizedCopy();
      x = y.CrossProduct(z).NormalizedCopy();
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Matrix4x4 GenerateProjectionIntoPlaneSpace() {
      Vector3 axis0, axis1, axis2;
      GenerateAxes(out axis0, out axis1, out axis2);
      return new Matrix4x4(axis0, axis1, axis2).Transpose;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Coplanar(Plane r) {
      // The normals are compared directly, so planes with opposite normals do not count as
      // coplanar.
      return n.Distance(r.n) < 1e-8 && PointLiesOnPlane(r.Origin);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector3 ProjectPointOntoPlane(Vector3 pos) {
      // This moves pos along n by its signed distance, which assumes n has unit length. For
      // example, with n = (0,0,1), d = 0 and pos (1,2,5): (Origin - pos)·n = -5, which gives
      // (1,2,0).
      return pos + (Origin - pos).Dot(n) * n;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IntersectLine(Line line, out Vector3 intersectionPoint) {
      // Hands the plane's Origin and normal to the shared line intersection helper.
      return GeometryFuncs.PlaneLineIntersection(Origin, n, line.start, line.n, out intersectionPoint);
    }
  }
}
