/*
 * Holds a set of key points on a parent grid and triangulates their grid indices. For a requested
 * orientation it chooses how to interpolate: at a single key, along a segment, or inside a
 * triangle. UpdateTriangulation must run after the points change, because GetInterpolationMethod
 * reads the triangulation, its edges and onlySegments that it leaves behind. When no triangle can
 * be formed from two or more points, the triangulation falls back to open two-vertex contours, and
 * interpolation then projects onto the nearest of them.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using MelsaTor;

namespace PhysicsTestbed
{
  /// <summary>
  /// The XML serializer skips parentGrid and triangulation, so after deserialization parentGrid
  /// comes from the parameterless constructor and UpdateTriangulation has to run before
  /// interpolation.
  /// </summary>
  [Serializable]
  public class InterpolationGroup
  {
    [XmlIgnore]
    public InterpolationGrid parentGrid;
    
    public List<KeyView> points = new List<KeyView>();
    /// <summary>
    /// Scans the whole list on each read.
    /// </summary>
    public int NumPrimaryPoints
    {
      get
      {
        return points.Count(p => p.type == KeyView.Type.Primary);
      }
    }
    
    [XmlIgnore]
    public Polygon triangulation = new Polygon();
    
    /// <summary>
    /// Written only by UpdateTriangulation; when true, GetInterpolationMethod treats every contour
    /// as a two-vertex segment.
    /// </summary>
    public bool onlySegments;
    
        public bool separatePositiveAndNegativeY = true;

    /// <summary>
    /// The XML serializer requires a public parameterless constructor; this one reads the grid from
    /// the global window, so Program.window and its angle control must already exist.
    /// </summary>
    public InterpolationGroup()
    {
      this.parentGrid = Program.window.angleControlPanel.angleControl.grid;
    }
    public InterpolationGroup(InterpolationGrid parentGrid)
    {
      this.parentGrid = parentGrid;
    }
    
    public void UpdateTriangulation()
    {
      // Rebuilt from scratch on each call; the earlier triangulation is discarded.
      this.triangulation = new Polygon();
      
      List<Polygon> tris;
      
                if (separatePositiveAndNegativeY)
                {
                    // Points with Y exactly 0 fall into both halves, so the two triangulations
                    // share the axis, and every triangle has all its vertices on one side, so none
                    // crosses Y=0.
                    tris = new List<Polygon>();
                    var pointsPositive = points.Where(p => p.index.Y >= 0).ToList();
                    var pointsNegative = points.Where(p => p.index.Y <= 0).ToList();
                    tris.AddRange(DelaunayTriangulation2.Triangulate(pointsPositive.Select(p => new Vector2(p.index)).ToList()));
                    tris.AddRange(DelaunayTriangulation2.Triangulate(pointsNegative.Select(p => new Vector2(p.index)).ToList()));
                }
                else
                    tris = DelaunayTriangulation2.Triangulate(points.Select(p => new Vector2(p.index)).ToList()).ToList();


      // Each returned polygon's first contour is read as a triangle through V0..V2 and copied into
      // a fresh contour of this.triangulation.
      foreach (var tri in tris)
      {
        Contour2 c = this.triangulation.CreateContour();
        c.AddVertex(tri.contours[0].V0.pos);
        c.AddVertex(tri.contours[0].V1.pos);
        c.AddVertex(tri.contours[0].V2.pos);
        c.Closed = true;
      }
      
      // No triangles from two or more points (for example all points collinear) switches to
      // segment mode.
      if (this.triangulation.contours.Count == 0 && this.points.Count >= 2)
      {
        this.onlySegments = true;
        
        // Builds every ordered pair, so each segment that survives appears in both directions,
        // (a,b) and (b,a).
        List<Pair<KeyView, KeyView>> segs = new List<Pair<KeyView, KeyView>>();
        foreach (var p1 in this.points)
        {
          foreach (var p2 in this.points)
          {
            if (p1 != p2)
            {
              segs.Add(new Pair<KeyView, KeyView>(p1, p2));
            }
          }
        }
        
        // Drops any segment that has another key strictly between its ends. Example: for keys
        // (0,0), (1,0) and (2,0), the pair (0,0)-(2,0) contains (1,0) and is removed, leaving the
        // two unit segments.
        for (int i = segs.Count - 1; i >= 0; i--)
        {
          var seg = segs[i];
          LineSegment2 ls = new LineSegment2(seg.a.index.Vector2, seg.b.index.Vector2);
          if (points.Any(p => !ls.HasEndpoint(p.index.Vector2) && ls.ContainsPoint(p.index.Vector2)))
            segs.Remove(seg);
        }
        
        foreach (var seg in segs)
        {
          Contour2 c = this.triangulation.CreateContour();
          c.AddVertex(seg.a.index.Vector2);
          c.AddVertex(seg.b.index.Vector2);
          c.Closed = false;
        }
      }
      else
      {
        this.onlySegments = false;
      }
      
      // Must follow contour creation, since GetInterpolationMethod searches triangulation.edges.
      this.triangulation.GenerateEdges();
    }
    
    public enum InterpolationMethodType { Point, Segment, Triangle }
    
    /// <summary>
    /// Which fields are meaningful depends on type: point for Point, segment and interpPos for
    /// Segment, triangle and interpPos for Triangle. wasOutsideAnyElement is true when the
    /// requested position had to be projected onto the structure.
    /// </summary>
    public class InterpolationMethod
    {
      public InterpolationMethodType type;
      public Point2 point;
      public Vector2 interpPos;
      public Contour2 triangle;
      public LineSegment2 segment;
      public bool wasOutsideAnyElement = false;
    }
    /// <summary>
    /// Checks in order: no keys gives null; one key gives that key; an exact key hit gives that
    /// key; segment mode projects onto the nearest segment; otherwise the containing triangle is
    /// used or the position is projected onto the nearest triangle, and a position on any edge
    /// becomes Segment.
    /// </summary>
    public InterpolationMethod GetInterpolationMethod(Orientation orientation)
    {
      if (this.points.Count == 0)
        return null;
      
      InterpolationMethod im = new InterpolationMethod();

      if (this.points.Count == 1)
      {
        // A single key is always used, whatever the orientation; the flag only records whether it
        // was a miss.
        im.wasOutsideAnyElement = this.points[0].Orientation != orientation;
        im.type = InterpolationMethodType.Point;
        im.point = this.points[0].index;
        return im;
      }
      
      Vector2 interpPos = this.parentGrid.GetFractionalIndexAtOrientation(orientation);
      
      // Snaps when the summed distance to the nearest integers is under 0.001. Example: (2.0004,
      // 2.9998) gives 0.0004 + 0.0002 = 0.0006, so it becomes (2, 3) and the exact-equality key
      // lookup below can match.
      if ((Math.Abs(interpPos.X - Math.Round(interpPos.X)) + Math.Abs(interpPos.Y - Math.Round(interpPos.Y))) < 0.001)
      {
        interpPos.X = Math.Round(interpPos.X);
        interpPos.Y = Math.Round(interpPos.Y);
      }
      
      KeyView p = this.points.FirstOrDefault(p2 => p2.index.Vector2 == interpPos);
      if (p != null)
      {
        im.wasOutsideAnyElement = false;
        im.type = InterpolationMethodType.Point;
        im.point = p.index;
        return im;
      }
      
      if (this.onlySegments)
      {
        // Projects onto the closest segment contour; any movement means the request lay off every
        // segment.
        var nearestSegment = this.triangulation.contours.ArgMin(c => c.Distance(interpPos));
        LineSegment2 ls = new LineSegment2(nearestSegment.vertices[0].pos, nearestSegment.vertices[1].pos);
        Vector2 requestedPos = interpPos;
        interpPos = ls.NearestPointOnSegment(interpPos);
        if (interpPos != requestedPos)
        {
          im.wasOutsideAnyElement = true;
        }
        else
        {
          im.wasOutsideAnyElement = false;
        }
        
        // A projection landing on a segment end resolves to that key instead of a segment.
        var point = this.points.FirstOrDefault(p2 => p2.index.Vector2 == interpPos);
        if (point != null)
        {
          im.type = InterpolationMethodType.Point;
          im.point = point.index;
          return im;
        }
        
        im.type = InterpolationMethodType.Segment;
        im.interpPos = interpPos;
        im.segment = ls;
        return im;
      }

      // Outside every triangle, the position is moved to the closest edge point of the nearest
      // triangle and flagged as outside.
      Contour2 tri = this.triangulation.contours.FirstOrDefault(t => t.TriContainsPoint(interpPos));
      if (tri == null)
      {
        var nearestTriangle = this.triangulation.contours.ArgMin(t => t.Distance(interpPos));
        interpPos = nearestTriangle.ClosestPointOnEdge(interpPos);
        im.wasOutsideAnyElement = true;
      }
      else
      {
        im.wasOutsideAnyElement = false;
      }
      
      // Tested before the triangle case, so a position on any edge, including every projected one,
      // interpolates from the two edge ends only.
      Edge2 edge = this.triangulation.edges.FirstOrDefault(e => e.LineSegment2.ContainsPoint(interpPos));
      if (edge != null)
      {
        im.type = InterpolationMethodType.Segment;
        im.segment = edge.LineSegment2;
        im.interpPos = interpPos;
        return im;
      }

      if (tri != null)
      {
        im.type = InterpolationMethodType.Triangle;
        im.triangle = tri;
        im.interpPos = interpPos;
        return im;
      }
      
      // Reached when no triangle contained the position and no edge contains its projection.
      return null;
    }
    
    /// <summary>
    /// Each FindPoint overload returns the first match or null; duplicates beyond the first are
    /// never returned.
    /// </summary>
    public KeyView FindPoint(Orientation orientation)
    {
      return this.points.FirstOrDefault(p => p.Orientation == orientation);
    }
    public KeyView FindPoint(Vector2 index)
    {
      return this.points.FirstOrDefault(p => p.index.Vector2 == index);
    }
    public KeyView FindPoint(Point2 index)
    {
      return this.points.FirstOrDefault(p => p.index == index);
    }
    /// <summary>
    /// Snaps to the grid's integer index at the orientation; the triangulation is not updated here.
    /// </summary>
    public KeyView CreatePoint(Orientation orientation)
    {
      KeyView p = new KeyView(this.parentGrid);
      
      this.points.Add(p);
      p.index = this.parentGrid.GetIndexAtOrientation(orientation);
      
      return p;
    }
    public KeyView CreatePoint(Point2 index)
    {
      KeyView p = new KeyView(this.parentGrid);
      
      this.points.Add(p);
      p.index = index;
      
      return p;
    }
    public void RemovePoint(KeyView point)
    {
      this.points.Remove(point);
    }
    
    /// <summary>
    /// Removes non-primary points
    /// </summary>
    public void ClearDerivedPoints()
    {
      // Assigns a new filtered list instead of editing in place; the triangulation stays stale
      // until UpdateTriangulation runs.
      this.points = this.points.Where(p => p.type == KeyView.Type.Primary).ToList();
    }
  }
}
