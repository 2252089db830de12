/*
 * Blends 2D polygons into in-between shapes. The two-polygon path builds a vertex correspondence.
 * Colored hint vertices shared by both shapes split the outlines into segments. With no shared
 * hints, the walk starts at the top vertices (closed shapes) or at the ends whose pairing folds
 * fewer corners (open shapes). Each segment is matched by fraction of arc length, the paired
 * positions are blended by the weight, hints move to their new indices and the result is
 * resampled. The list path instead aligns orientation and start vertex, resamples every polygon to
 * one vertex count and sums weighted positions index by index. Two wrappers feed it KeyView
 * polygons shifted by a billboard position, and a third returns one such polygon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelsaTor;

namespace PhysicsTestbed
{
    public static class GenericPolygonInterpolator
    {
        /// <summary>
        /// Ordered list of point pairs, one on shape a and one on shape b, that stands for the
        /// morph between them. Pair k becomes vertex k of every blended polygon, so the order of
        /// points is the vertex order of the result.
        /// </summary>
        public class PolygonVertexCorrespondence
        {
            public class VertexCorrespondence
            {
                public PolygonVertexCorrespondence parent;
                public Vector2 posA, posB;
                /// <summary>
                /// An index of -1 marks a point made on an edge of that shape rather than taken
                /// from one of its vertices; hint transfer relies on this to know which side a
                /// point came from.
                /// </summary>
                public int indexA, indexB;
            };
            public List<VertexCorrespondence> points = new List<VertexCorrespondence>();
            public PolygonWithHints a, b;

            public void AddCorrespondence(int indexA, int indexB, Vector2 posA, Vector2 posB)
            {
                VertexCorrespondence corr = new VertexCorrespondence();
                corr.parent = this;
                corr.indexA = indexA;
                corr.indexB = indexB;
                corr.posA = posA;
                corr.posB = posB;
                points.Add(corr);
            }

            /// <summary>
            /// Walks contour 0 of both shapes from start to finish, A in directionA and B in
            /// directionB, and pairs points by their fraction of each walk's length. A vertex on
            /// either side is paired with the point at the same fraction on the other side's
            /// current edge, or with the other side's vertex when the fractions coincide. The start
            /// pair is always emitted, and the finish pair only when addLastVertex is set, so
            /// consecutive segments can share their end hints without duplicates.
            /// </summary>
            public void AddLinearCorrespondence(int startIndexA, int startIndexB, int finishIndexA, int finishIndexB, int directionA, int directionB, bool addLastVertex)
            {
                Contour2 contourA = a.poly.contours[0];
                Contour2 contourB = b.poly.contours[0];
                AddCorrespondence(startIndexA, startIndexB, contourA.vertices[startIndexA].pos, contourB.vertices[startIndexB].pos);
                int currentA = startIndexA;
                int currentB = startIndexB;
                int n = contourA.NumVertices;
                int m = contourB.NumVertices;
                // Adding n before the modulo keeps the index non-negative for direction -1: with n
                // = 5 and current 0, (0 - 1 + 5) % 5 = 4, where C#'s % alone would give -1.
                int nextA = (currentA + directionA + n) % n;
                int nextB = (currentB + directionB + m) % m;

                double lengthA = a.poly.contours[0].ComputeSubLength(startIndexA, finishIndexA, directionA);
                double lengthB = b.poly.contours[0].ComputeSubLength(startIndexB, finishIndexB, directionB);
                double currentLengthA = 0.0;
                double currentLengthB = 0.0;

                // Runs until both cumulative lengths reach their totals; each pass advances at
                // least one side by one edge.
                while (currentLengthA < lengthA || currentLengthB < lengthB)
                {
                    Vector2 currentVertexA = a.poly.contours[0].vertices[currentA].pos;
                    Vector2 currentVertexB = b.poly.contours[0].vertices[currentB].pos;
                    Vector2 nextVertexA = a.poly.contours[0].vertices[nextA].pos;
                    Vector2 nextVertexB = b.poly.contours[0].vertices[nextB].pos;

                    double nextdA = (nextVertexA - currentVertexA).Length();
                    double nextdB = (nextVertexB - currentVertexB).Length();
                    double nextCLA = currentLengthA + nextdA;
                    double nextCLB = currentLengthB + nextdB;

                    // Fraction of A's whole walk reached at A's next vertex. If B's walk has zero
                    // length, B's fraction is infinity, so A always advances alone and every A
                    // vertex pairs with B's start point, since l stays 0.
                    double nextLOverNextCL_A = nextCLA / lengthA;
                    double nextLOverNextCL_B = lengthB > 0 ? nextCLB / lengthB : double.PositiveInfinity;

                    bool goNextA = false;
                    bool goNextB = false;

                    // Fractions within 0.001 of each other count as the same place, so both next
                    // vertices are paired directly instead of leaving a sliver pair a tiny step
                    // apart.
                    if (Math.Abs(nextLOverNextCL_A - nextLOverNextCL_B) < 0.001)
                    {
                        AddCorrespondence(nextA, nextB, nextVertexA, nextVertexB);
                        goNextA = true;
                        goNextB = true;
                    }
                    else if (nextLOverNextCL_A < nextLOverNextCL_B)
                    {
                        // Example: lengthA = 10 and lengthB = 20, both walks at 0, A's next vertex
                        // 2 away (fraction 0.2) and B's 6 away (0.3). A is earlier, so l = 2 * (20
                        // / 10) - 0 = 4, and A's vertex pairs with the point 4 units along B's
                        // 6-unit edge; only A advances.
                        double l = nextCLA * (lengthB / lengthA) - currentLengthB;
                        Vector2 intersectionPosition = currentVertexB + (nextVertexB - currentVertexB).NormalizedCopy() * l;
                        AddCorrespondence(nextA, -1, nextVertexA, intersectionPosition);
                        goNextA = true;
                    }
                    else
                    {
                        // Mirror case: B's next vertex comes first, so it pairs with the point at
                        // the same fraction on A's current edge, and only B advances.
                        double l = nextCLB * (lengthA / lengthB) - currentLengthA;
                        Vector2 intersectionPosition = currentVertexA + (nextVertexA - currentVertexA).NormalizedCopy() * l;
                        AddCorrespondence(-1, nextB, intersectionPosition, nextVertexB);
                        goNextB = true;
                    }

                    if (goNextA)
                    {
                        currentA = nextA;
                        nextA = (currentA + directionA + n) % n;
                        currentLengthA += nextdA;
                    }
                    if (goNextB)
                    {
                        currentB = nextB;
                        nextB = (currentB + directionB + m) % m;
                        currentLengthB += nextdB;
                    }
                }
                // The last pass reached the finish on both sides and emitted it; that pair is
                // dropped, so the finish is added once, and only when asked for.
                if (lengthA > 0 || lengthB > 0)
                    points.RemoveAt(points.Count - 1);
                // Segments built back to back leave this off so the shared hint vertex is emitted
                // once, as the next segment's start.
                if (addLastVertex)
                {
                    AddCorrespondence(finishIndexA, finishIndexB, contourA.vertices[finishIndexA].pos, contourB.vertices[finishIndexB].pos);
                }
            }

            /// <summary>
            /// Blends each pair linearly: weight 0 gives shape a's positions, 1 gives b's, and 0.5
            /// gives the midpoints.
            /// </summary>
            public Polygon PolygonAtWeight(double weight)
            {
                Polygon newPoly = new Polygon();
                Contour2 c = newPoly.CreateContour();
                foreach (VertexCorrespondence v in points)
                {
                    c.AddVertex(v.posA + (v.posB - v.posA) * weight);
                }
                // The blend is closed only if both sources are; one open source makes it open.
                newPoly.contours[0].Closed = a.poly.contours[0].Closed && b.poly.contours[0].Closed;
                return newPoly;
            }
        }

        /// <summary>
        /// Tells whether the angle at b, between b→a and b→c, passes through zero strictly inside
        /// the move as a, b and c each travel linearly from their 0 position to their 1 position.
        /// </summary>
        public static bool AngleGoesToZero(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1, Vector2 c0, Vector2 c1)
        {
            Vector2 da = a0 - b0;
            Vector2 db = a1 - b1;
            Vector2 dc = c0 - b0;
            Vector2 dd = c1 - b1;

            double dot0 = dc.Dot(da);
            double dotMid = (dd.Dot(da) + dc.Dot(db)) / 2;
            double dot1 = dd.Dot(db);
            double cross0 = dc.CrossProduct(da);
            double crossMid = (dd.CrossProduct(da) + dc.CrossProduct(db)) / 2;
            double cross1 = dd.CrossProduct(db);

            // With both edge vectors moving linearly over t in [0, 1], their cross product is a
            // quadratic whose Bernstein coefficients are cross0, crossMid and cross1. The
            // arguments are its power-basis coefficients for t², t and 1.
            List<double> roots = Tools.RealQuadraticRoots(cross0 - 2 * crossMid + cross1, -2 * cross0 + 2 * crossMid, cross0);
            bool goesZero = false;
            foreach (double root in roots)
            {
                double r = root;
                // Only times strictly between the two poses count; a corner that is already flat
                // at either end is ignored.
                if (r > 0.0 && r < 1.0)
                {
                    double dotAtRoot = dot0 * System.Math.Pow(1 - r, 2) + dotMid * 2 * r * (1 - r) + dot1 * System.Math.Pow(r, 2);
                    // A zero cross means the two edges are collinear. A positive dot means they
                    // point the same way, so the corner folds to a zero angle. A negative dot is a
                    // straight corner and does not count.
                    if (dotAtRoot > 0)
                    {
                        goesZero = true;
                        break;
                    }
                }
            }
            return goesZero;
        }

        /// <summary>
        /// Builds the blended shape at weight. It pairs vertices with PolygonVertexCorrespondence,
        /// blends them, carries over the source hints and resamples to the larger source vertex
        /// count.
        /// </summary>
        public static PolygonWithHints InterpolatePolygons(PolygonWithHints a, PolygonWithHints b, double weight)
        {
            PolygonWithHints ret = new PolygonWithHints();
            // An empty source yields an empty polygon with no hints.
            if (a.poly.NumVertices == 0 || b.poly.NumVertices == 0)
            {
                ret.poly = new Polygon();
                return ret;
            }

            // Only hint colors present on both shapes can anchor segments; the rest are ignored
            // here.
            List<PolygonWithHints.HintInfo> mutualHintsA = a.hints.Where(h1 => b.hints.Any(h2 => h2.color == h1.color)).ToList();
            List<PolygonWithHints.HintInfo> mutualHintsB = b.hints.Where(h1 => a.hints.Any(h2 => h2.color == h1.color)).ToList();

            PolygonVertexCorrespondence c = new PolygonVertexCorrespondence();
            c.a = a;
            c.b = b;
            if (mutualHintsA.Count == 0)
            {
                if (a.poly.contours[0].Closed && b.poly.contours[0].Closed)
                {
                    int topIndexA = a.poly.contours[0].TopIndex();
                    int topIndexB = b.poly.contours[0].TopIndex();

                    // Equal winding walks both contours forward from their top vertices. Opposite
                    // winding walks B backward so both go around the same way. Start equals
                    // finish, so each walk covers one loop.
                    if (a.poly.contours[0].Clockwise == b.poly.contours[0].Clockwise)
                    {
                        c.AddLinearCorrespondence(topIndexA, topIndexB, topIndexA, topIndexB, 1, 1, false);
                    }
                    else
                    {
                        c.AddLinearCorrespondence(topIndexA, topIndexB, topIndexA, topIndexB, 1, -1, false);
                    }
                }
                else
                {
                    // Work on copies so the sources keep their vertices; the copies are resampled
                    // with a target of 3 only to test how the middle corners move.
                    Polygon copyA = new Polygon(a.poly);
                    Polygon copyB = new Polygon(b.poly);
                    copyA.contours[0].ResampleAccurate(3);
                    copyB.contours[0].ResampleAccurate(3);

                    int firstMatchingAngles = 0;
                    int secondMatchingAngles = 0;
                    // For each interior corner, tests a fold once with B paired in the same order
                    // (first) and once with B paired back to front (second). B's index is mirrored
                    // with A's vertex count, so both copies need the same count.
                    for (int i = 1; i <= copyA.NumVertices - 2; i++)
                    {
                        if (AngleGoesToZero(copyA.vertices[i - 1].pos, copyB.vertices[i - 1].pos, copyA.vertices[i].pos, copyB.vertices[i].pos, copyA.vertices[i + 1].pos, copyB.vertices[i + 1].pos))
                        {
                            firstMatchingAngles++;
                        }
                        if (AngleGoesToZero(copyA.vertices[i - 1].pos, copyB.vertices[copyA.NumVertices - 1 - (i - 1)].pos, copyA.vertices[i].pos, copyB.vertices[copyA.NumVertices - 1 - i].pos, copyA.vertices[i + 1].pos, copyB.vertices[copyA.NumVertices - 1 - (i + 1)].pos))
                        {
                            secondMatchingAngles++;
                        }
                    }

                    // The pairing with fewer folded corners wins: forward when first is smaller,
                    // and reversed, walking B from its last vertex back to 0, when second is
                    // smaller.
                    if (firstMatchingAngles < secondMatchingAngles)
                    {
                        c.AddLinearCorrespondence(0, 0, a.poly.NumVertices - 1, b.poly.NumVertices - 1, 1, 1, true);
                    }
                    else if (secondMatchingAngles < firstMatchingAngles)
                    {
                        c.AddLinearCorrespondence(0, b.poly.NumVertices - 1, a.poly.NumVertices - 1, 0, 1, -1, true);
                    }
                    else
                    {
                        Vector2 endsA = a.poly.vertices.GetLast().pos - a.poly.vertices[0].pos;
                        Vector2 endsB = b.poly.vertices.GetLast().pos - b.poly.vertices[0].pos;

                        // On a tie, the end-to-end vectors decide. Example: endsA = (1, 0) and
                        // endsB = (-1, 0) give distance 0 to -endsB and 2 to endsB, so the ends
                        // are matched crosswise and B is walked backward.
                        bool matchEnds = endsA.Distance(-endsB) < endsA.Distance(endsB);
                        if (!matchEnds)
                        {
                            c.AddLinearCorrespondence(0, 0, a.poly.NumVertices - 1, b.poly.NumVertices - 1, 1, 1, true);
                        }
                        else
                        {
                            c.AddLinearCorrespondence(0, b.poly.NumVertices - 1, a.poly.NumVertices - 1, 0, 1, -1, true);
                        }
                    }
                }
            }
            else
            {
                mutualHintsA.SortBy(h => h.index);
                mutualHintsB.SortBy(h => h.index);

                // Add offset
                List<PolygonWithHints.HintInfo> tempB = new List<PolygonWithHints.HintInfo>();
                // Rotates B's sorted hints so they begin with A's first color, keeping A's count.
                // A's colors always exist in B after the filter, so the search finds one. Example:
                // A [red, green, blue] and B [green, blue, red] turn B into [red, green, blue].
                int iB = mutualHintsB.FindIndex(h => h.color == mutualHintsA[0].color);
                for (int i = 0; i < mutualHintsA.Count; i++)
                {
                    tempB.Add(mutualHintsB[iB]);
                    iB = (iB + 1) % mutualHintsB.Count;
                }
                mutualHintsB = tempB;

                int dirB = 1;

                // Check if hints should be matched flipped
                {
                    // Keeps the first hint and reverses the rest, matching a B outline that runs
                    // the other way: [red, green, blue] becomes [red, blue, green].
                    List<PolygonWithHints.HintInfo> flippedMutualHintsB = new List<PolygonWithHints.HintInfo>();
                    int j = 0;
                    for (int i = 0; i < mutualHintsA.Count; i++)
                    {
                        flippedMutualHintsB.Add(mutualHintsB[j]);
                        j = (j - 1 + mutualHintsB.Count) % mutualHintsB.Count;
                    }
                    bool continueWithoutTesting = false;

                    // For two open shapes whose first A hint sits at an end, B's hint of that
                    // color, now first in B's list, decides without counting. The same end means
                    // forward, and opposite ends mean flipped.
                    if (!a.poly.contours[0].Closed && !b.poly.contours[0].Closed)
                    {
                        if (mutualHintsA[0].index == 0 && mutualHintsB.First(h => h.color == mutualHintsA[0].color).index == 0)
                        {
                            continueWithoutTesting = true;
                        }
                        else if (mutualHintsA[0].index == 0 && mutualHintsB.First(h => h.color == mutualHintsA[0].color).index == b.poly.NumVertices - 1)
                        {
                            mutualHintsB = flippedMutualHintsB;
                            dirB = -1;
                            continueWithoutTesting = true;
                        }
                        else if (mutualHintsA[0].index == a.poly.NumVertices - 1 && mutualHintsB.First(h => h.color == mutualHintsA[0].color).index == 0)
                        {
                            mutualHintsB = flippedMutualHintsB;
                            dirB = -1;
                            continueWithoutTesting = true;
                        }
                        else if (mutualHintsA[0].index == a.poly.NumVertices - 1 && mutualHintsB.First(h => h.color == mutualHintsA[0].color).index == b.poly.NumVertices - 1)
                        {
                            continueWithoutTesting = true;
                        }
                    }

                    if (!continueWithoutTesting)
                    {
                        // Otherwise it counts the positions where colors agree for each order.
                        // Flipped wins on more matches, or on a tie when the contours differ in
                        // winding.
                        int matchingColorsNormal = mutualHintsA.Count(h => mutualHintsB[mutualHintsA.IndexOf(h)].color == h.color);
                        int matchingColorsFlipped = mutualHintsA.Count(h => flippedMutualHintsB[mutualHintsA.IndexOf(h)].color == h.color);
                        if (matchingColorsFlipped > matchingColorsNormal || (matchingColorsFlipped == matchingColorsNormal && (a.poly.contours[0].Clockwise != b.poly.contours[0].Clockwise)))
                        {
                            mutualHintsB = flippedMutualHintsB;
                            dirB = -1;
                        }
                    }
                }


                // Remove hints up to first change
                bool removeMore = true;
                // Each pass drops every hint of the first mismatched color from both lists until
                // each position pairs equal colors. Example: A [r, g, b] and B [r, b, g] mismatch
                // at g, leaving [r, b] on both.
                while (removeMore)
                {
                    int colorOfHintToDelete = -1;
                    for (int i = 0; i < mutualHintsA.Count; i++)
                    {
                        if (mutualHintsA[i].color != mutualHintsB[i].color)
                        {
                            colorOfHintToDelete = mutualHintsA[i].color;
                            break;
                        }
                    }
                    if (colorOfHintToDelete != -1)
                    {
                        mutualHintsA.RemoveAll(h => h.color == colorOfHintToDelete);
                        mutualHintsB.RemoveAll(h => h.color == colorOfHintToDelete);
                        removeMore = true;
                    }
                    else
                    {
                        removeMore = false;
                    }
                }
                // For open shapes, a synthetic hint pair ties the start ends when neither first
                // hint lies at its start end, and likewise the finish ends, so the segments cover
                // both curves fully. With dirB = -1, B's start end is its last vertex. These hints
                // live only in these local lists, so they never reach the result's hints.
                if (!a.poly.contours[0].Closed && !b.poly.contours[0].Closed)
                {
                    if (dirB == 1)
                    {
                        if (mutualHintsA[0].index != 0 && mutualHintsB[0].index != 0)
                        {
                            mutualHintsA.Insert(0, new PolygonWithHints.HintInfo(99, 0));
                            mutualHintsB.Insert(0, new PolygonWithHints.HintInfo(99, 0));
                        }
                        if (mutualHintsA[mutualHintsA.Count - 1].index != a.poly.NumVertices - 1 && mutualHintsB[mutualHintsB.Count - 1].index != b.poly.NumVertices - 1)
                        {
                            mutualHintsA.Add(new PolygonWithHints.HintInfo(100, a.poly.NumVertices - 1));
                            mutualHintsB.Add(new PolygonWithHints.HintInfo(100, b.poly.NumVertices - 1));
                        }
                    }
                    else
                    {
                        if (mutualHintsA[0].index != 0 && mutualHintsB[0].index != b.poly.NumVertices - 1)
                        {
                            mutualHintsA.Insert(0, new PolygonWithHints.HintInfo(99, 0));
                            mutualHintsB.Insert(0, new PolygonWithHints.HintInfo(99, b.poly.NumVertices - 1));
                        }
                        if (mutualHintsA[mutualHintsA.Count - 1].index != a.poly.NumVertices - 1 && mutualHintsB[mutualHintsB.Count - 1].index != 0)
                        {
                            mutualHintsA.Add(new PolygonWithHints.HintInfo(100, a.poly.NumVertices - 1));
                            mutualHintsB.Add(new PolygonWithHints.HintInfo(100, 0));
                        }
                    }
                }

                // Closed shapes get one segment per hint, the last wrapping to the first: 3 hints
                // give 0→1, 1→2 and 2→0. Open shapes get one fewer and no wrap.
                int limit = mutualHintsA.Count;
                if (!a.poly.contours[0].Closed && !b.poly.contours[0].Closed)
                {
                    limit -= 1;
                }
                for (int i = 0; i < limit; i++)
                {
                    PolygonWithHints.HintInfo currentHintA = mutualHintsA[i];
                    PolygonWithHints.HintInfo currentHintB = mutualHintsB[i];
                    PolygonWithHints.HintInfo nextHintA = mutualHintsA[(i + 1) % mutualHintsA.Count];
                    // B's next hint wraps with A's count, so the two lists must stay the same
                    // length, as the paired removals and inserts above keep them.
                    PolygonWithHints.HintInfo nextHintB = mutualHintsB[(i + 1) % mutualHintsA.Count];

                    // Only an open result ends on its last segment's finish hint.
                    c.AddLinearCorrespondence(currentHintA.index, currentHintB.index, nextHintA.index, nextHintB.index, 1, dirB, i == limit - 1 && !(a.poly.contours[0].Closed && b.poly.contours[0].Closed));
                }
            }

            ret.poly = c.PolygonAtWeight(weight);
            c.points.ForEach((v, index) =>
            {
                // A point taken from a real A vertex inherits A's hint there, otherwise a point
                // from a real B vertex inherits B's. A point with a real A index but no A hint is
                // not checked against B.
                if (v.indexA != -1)
                {
                    PolygonWithHints.HintInfo hint = a.hints.FirstOrDefault(h => h.index == v.indexA);
                    if (hint != null)
                    {
                        ret.hints.Add(new PolygonWithHints.HintInfo(hint.color, index));
                    }
                }
                else if (v.indexB != -1)
                {
                    PolygonWithHints.HintInfo hint = b.hints.FirstOrDefault(h => h.index == v.indexB);
                    if (hint != null)
                    {
                        ret.hints.Add(new PolygonWithHints.HintInfo(hint.color, index));
                    }
                }

                // This runs after every add, so only the newest hint can repeat a color; it is
                // dropped, and each color keeps its first vertex.
                for (int i = ret.hints.Count - 2; i >= 0; i--)
                {
                    for (int j = i + 1; j < ret.hints.Count; j++)
                    {
                        if (ret.hints[j].color == ret.hints[i].color)
                        {
                            ret.hints.Remove(ret.hints[j]);
                        }
                    }
                }
            });

            bool resampleResult = true;
            // The result gets the larger source vertex count, e.g. 40 for sources with 40 and 25.
            int targetNumVertices = Math.Max(a.poly.NumVertices, b.poly.NumVertices);

            if (resampleResult)
            {
                ret.ResampleAccurate(targetNumVertices);
            }
            return ret;
        }

        /// <summary>
        /// Blends any number of polygons by summing weight times position at each vertex index.
        /// Weights are applied as given, not normalized. List entries are reoriented, resampled or
        /// replaced, so callers pass copies.
        /// </summary>
        public static Polygon InterpolatePolygons(List<Polygon> polygons, List<double> weights)
        {
            // The common vertex count is the rounded-up mean: counts 10 and 13 give 11.5, so 12.
            int targetNumVertices = (int)Math.Ceiling(polygons.Average(p => p.contours[0].NumVertices));

            Polygon result = new Polygon();

            if (polygons.All(p => !p.contours[0].Closed))
            {
                // The first open polygon's end-to-end vector is the reference direction for all
                // the others.
                polygons[0].contours[0].ResampleAccurate(targetNumVertices);
                Vector2 ends0 = (polygons[0].vertices.GetLast().pos - polygons[0].vertices[0].pos);
                for (int i = 1; i < polygons.Count; i++)
                {
                    polygons[i].contours[0].ResampleAccurate(targetNumVertices);
                    // Fix orientations
                    Vector2 endsI = (polygons[i].vertices.GetLast().pos - polygons[i].vertices[0].pos);
                    // Reverses a polygon whose flipped end vector lies nearer the reference.
                    // Example: ends0 = (5, 0) and endsI = (-5, 0) give 10 against 0, so it is
                    // reversed.
                    if (endsI.Distance(ends0) > (-endsI).Distance(ends0))
                    {
                        polygons[i].Reverse();
                    }
                }
                // Now they're fixed, average:
                Contour2 c = result.CreateContour();
                for (int i = 0; i < targetNumVertices; i++)
                {
                    Vector2 currentPos = Vector2.ZERO;
                    for (int j = 0; j < polygons.Count; j++)
                    {
                        Polygon p = polygons[j];
                        double w = weights[j];
                        // A polygon with fewer vertices than the target adds nothing at the
                        // missing indices.
                        if (i < p.contours[0].vertices.Count)
                        {
                            currentPos += p.contours[0].vertices[i].pos * w;
                        }
                    }
                    c.AddVertex(currentPos);
                }
                c.Closed = false;
            }
            else
            {
                // Make them clockwise, and make them start in the same direction and resample
                for (int i = 0; i < polygons.Count; i++)
                {
                    Polygon p = polygons[i];

                    // A common winding makes index order run the same way around every shape
                    // before vertices are matched by index.
                    if (!p.contours[0].Clockwise)
                    {
                        p.contours[0].Reverse();
                    }

                    // Find topmost vertex
                    Contour2 c = p.contours[0];
                    int topIndex = 0;
                    // A vertical line through the center of mass is crossed by the edges. The edge
                    // crossing highest gives its first vertex as the start, so every shape starts
                    // at a comparable top point.
                    Line2 line = new Line2(c.CenterOfMass, new Vector2(0, 1));
                    double highest = double.MinValue;
                    for (int j = 0; j < c.vertices.Count; j++)
                    {
                        LineSegment2 s = new LineSegment2(c.vertices[j].pos, c.vertices[(j + 1) % c.vertices.Count].pos);
                        Vector2 res = Vector2.ZERO;
                        if (s.Intersects(line, out res) && res.Y > highest)
                        {
                            highest = res.Y;
                            topIndex = j;
                        }
                    }
                    // Shift contours accordingly
                    Contour2 c2 = c.GenerateShiftedContour(topIndex);
                    p = c2.parent;

                    // Resample
                    p.contours[0].ResampleAccurate(targetNumVertices);

                    polygons[i] = p;
                }

                // Blend
                Contour2 resultContour = result.CreateContour();
                // Same index-wise weighted sum as the open branch, but the result is closed.
                for (int i = 0; i < targetNumVertices; i++)
                {
                    Vector2 currentPos = Vector2.ZERO;
                    for (int j = 0; j < polygons.Count; j++)
                    {
                        Polygon p = polygons[j];
                        double w = weights[j];
                        if (i < p.contours[0].vertices.Count)
                        {
                            currentPos += p.contours[0].vertices[i].pos * w;
                        }
                    }
                    resultContour.AddVertex(currentPos);
                }
                resultContour.Closed = true;
            }
            return result;
        }

        /// <summary>
        /// Blends the smoothed spline polygons of the key views at the edge's two ends with weights
        /// 1 - interp and interp, so interp 0 gives the first view's shape.
        /// </summary>
        public static Polygon InterpolatePolygons(InterpolationGroup g, Edge2 edge, double interp, Billboard billboard)
        {
            KeyView v1 = g.FindPoint(edge.a.pos);
            KeyView v2 = g.FindPoint(edge.b.pos);
            Polygon p1 = new Polygon(v1.spline.SmoothPolygon);
            Polygon p2 = new Polygon(v2.spline.SmoothPolygon);
            // Each shape is shifted by minus the billboard position for its view's orientation, so
            // the shapes are blended relative to that position.
            p1.Translate(-billboard.GetPosition(v1.Orientation));
            p2.Translate(-billboard.GetPosition(v2.Orientation));
            List<Polygon> polys = new List<Polygon>() { p1, p2 };
            return GenericPolygonInterpolator.InterpolatePolygons(polys, new List<double>() { 1.0 - interp, interp });
        }

        /// <summary>
        /// Same as the edge version for the three views at the triangle's corners, weighted fA, fB
        /// and fC as passed.
        /// </summary>
        public static Polygon InterpolatePolygonsTri(InterpolationGroup g, Contour2 triangle, double fA, double fB, double fC, Billboard billboard)
        {
            KeyView v1 = g.FindPoint(triangle.V0.pos);
            KeyView v2 = g.FindPoint(triangle.V1.pos);
            KeyView v3 = g.FindPoint(triangle.V2.pos);
            Polygon p1 = new Polygon(v1.spline.SmoothPolygon);
            Polygon p2 = new Polygon(v2.spline.SmoothPolygon);
            Polygon p3 = new Polygon(v3.spline.SmoothPolygon);
            p1.Translate(-billboard.GetPosition(v1.Orientation));
            p2.Translate(-billboard.GetPosition(v2.Orientation));
            p3.Translate(-billboard.GetPosition(v3.Orientation));
            List<Polygon> polys = new List<Polygon>() { p1, p2, p3 };
            return GenericPolygonInterpolator.InterpolatePolygons(polys, new List<double>() { fA, fB, fC });
        }

        /// <summary>
        /// Single-view counterpart: the view's smoothed polygon, shifted by minus the billboard
        /// position for its orientation, with no blending.
        /// </summary>
        public static Polygon ConvertPointToPolygon(InterpolationGroup g, KeyView p, Billboard billboard)
        {
            Polygon poly = new Polygon(p.spline.SmoothPolygon);
            poly.Translate(-billboard.GetPosition(p.Orientation));
            return poly;
        }
    }
}
