/*
 * Pairs an integer grid index with the list of Hint objects attached there.
 */
using System.Collections.Generic;
using MelsaTor;

namespace PhysicsTestbed
{
  public class HintView
  {
    public Point2 index;
    
    public List<Hint> hints = new List<Hint>();
  }
}
