/*
 * Finds which points of one 2D key shape match which points of another, and blends matched points
 * to produce in-between polygons for an edge or a triangle of an InterpolationGroup.
 * InterpolatePolygons and InterpolatePolygonsTri fetch a correspondence and call DoInterpolation
 * on it. The correspondence is cached in the edge's or triangle's cachedData, so only the first
 * request does the matching work. A new edge correspondence comes from FindVertexCorrespondence,
 * which scales both shapes by their bounding boxes and tries b in both directions. A triangle
 * correspondence is built from two edge correspondences joined at the shared B key. StretchWork
 * and BendWork score candidate matchings using the public static tuning fields below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelsaTor;
using Orientation = MelsaTor.Orientation;
using System.Windows.Forms;
using Utils;
using System.Runtime.InteropServices;

namespace PhysicsTestbed
{
    // Energy based interpolation.
    public class EnergyMinimizingInterpolator
    {
        /// <summary>
        /// Weight on stretch energy; when it is zero, StretchWork returns 0 before doing any work.
        /// </summary>
        public static double ks = 1.0;
        /// <summary>
        /// Weight on bend energy; when it is zero, BendWork returns 0 before doing any work.
        /// </summary>
        public static double kb = 0.1;
        /// <summary>
        /// Exponent applied to the stretch difference in StretchWork, so with 2 a difference of 0.3
        /// counts as 0.09 before weighting.
        /// </summary>
        public static double es = 2;
        /// <summary>
        /// Exponent applied to the summed bend angle in BendWork; with 1.0 the bend energy grows
        /// linearly with the angle.
        /// </summary>
        public static double eb = 1.0;
        /// <summary>
        /// A flat amount added on top of the weighted bend energy, with no scaling by kb.
        /// </summary>
        public static double pb = 1000; // To penalize crossing over for bending;
        /// <summary>
        /// Multiplier on k, the extra angle swept by the interpolated corner that BendWork adds to
        /// the start-to-end angle change.
        /// </summary>
        public static double mb = 10;
        /// <summary>
        /// Blend between the shorter and the longer segment length when StretchWork builds its
        /// normalizer: 0 uses the shorter, 1 the longer, and 0.5 their average.
        /// </summary>
        public static double cs = 0.5;
        
        // TRIANGLE
        public static double Deviation3DWork(Contour2 a, Contour2 b, Orientation orientA, Orientation orientB, double scaleA, double scaleB, int i, int j)
        {
                return 0;
        }

        // TRIANGLE
        public static double StretchWork(Contour2 a, Contour2 b, double scaleA, double scaleB, int i1, int j1, int i2, int j2)
        {
            // Scores how much the segment i1→i2 on a and the segment j1→j2 on b must change length
            // when one morphs into the other. Both segments are measured after uniform scaling.
            // The returned value is added into the path cost of the dynamic program in
            // PhysicallyBasedInterpolateHelperOld.
            if (ks == 0) {
                // Elastic energy weight is zero, so we can just shortcut the whole deal.
                return 0;
            }

            // The timer starts after the ks shortcut, so a zero-weight call is not timed; the
            // single return below stops it.
            Timing.StartTimer("Energy minimizing interpolation -- Stretch work");
            // Each endpoint is scaled before subtracting, so lA and lB are lengths in the
            // normalized frame that FindVertexCorrespondence computes.
            Vector2 vA = (a[i1].pos * scaleA - a[i2].pos * scaleA);
            double lA = vA.Length();
            Vector2 vB = (b[j1].pos * scaleB - b[j2].pos * scaleB);
            double lB = vB.Length();
            double delta = Math.Abs(lB - lA); // amount of stretching.
            // Example with cs = 0.5: lA = 2 and lB = 4 give normFactor = 0.5·2 + 0.5·4 = 3, so the
            // energy is measured relative to a typical length rather than in absolute units.
            double normFactor = (1-cs) * Math.Min(lA, lB) + cs * Math.Max(lA, lB);  // Normalize so that we get a percentage of stretch || delta/normFactor.

            // LOCAL
            // Finds the local distance between the two midpoints.
            Vector2 vD = a[i1].pos * scaleA * 0.5 + b[j1].pos * scaleB * 0.5 - (a[i2].pos * scaleA * 0.5 + b[j2].pos * scaleB * 0.5);
            // vD joins the midpoints of the two matched endpoint pairs, so lD is the length of
            // this segment on the halfway (t = 0.5) shape.
            double lD = vD.Length();
            var threeLengths = new[] { Math.Abs(lB - lA), Math.Abs(lA - lD), Math.Abs(lB - lD) };
            // Takes the largest pairwise length difference among a, b and the halfway shape. A
            // segment that keeps its length at both ends but shrinks halfway through is therefore
            // still penalized.
            delta = threeLengths.Max();
            Timing.StopTimer("Energy minimizing interpolation -- Stretch work");

            // Example: lA = 2, lB = 4, lD = 3 give differences {2, 1, 1}, so delta = 2. With ks =
            // 1, es = 2 and normFactor = 3 the result is 4/3 ≈ 1.33.
            return ks * Math.Pow(delta, es) / normFactor;
        }

        // TRIANGLES
        public static double BendWork(Contour2 a, Contour2 b, int i1, int j1, int i2, int j2, int i3, int j3)
        {
            // Scores how the corner at i2 on a (legs to i1 and i3) turns into the corner at j2 on
            // b (legs to j1 and j3). Both legs are blended linearly from a to b. The score is
            // kb·(angle change + mb·extra swing)^eb, plus pb when a leg passes over the other
            // during the blend. A degenerate corner returns 100, and an open-contour end with no
            // neighbour returns 0.
            if (kb == 0) {
                // Elastic energy weight is zero, so we can just shortcut the whole deal.
                return 0;
            }

            Timing.StartTimer("Energy minimizing interpolation -- Bend work");

            // Precompute stuff.
            Vector2[] pA = new Vector2[] { a[i1].pos, a[i2].pos, a[i3].pos };
            // pA and pB are working copies of the corner points; only these copies are nudged
            // below, so the contours themselves are unchanged.
            Vector2[] pB = new Vector2[] { b[j1].pos, b[j2].pos, b[j3].pos };

            // A path step that advanced only the other contour repeats an index here, e.g. i1 ==
            // i2. That leaves a zero-length leg, so the neighbour on the contour is used to find a
            // direction for the missing leg.
            if (i1 == i2 || i3 == i2)
            {
                // We won't to do this adjustment if the base vertex for our angle is not the segment we've already fixed.
                // Endpoint of a; need wraparound for this one!
                int ind0A = i1;
                if (ind0A == i2)
                {
                    // Steps to the previous vertex. Index -1 wraps to the last vertex on a closed
                    // contour; on an open contour the corner has no second leg, so the corner adds
                    // no energy.
                    ind0A = ind0A - 1;
                    if (ind0A == -1)
                    {
                        if (!a.Closed)
                        {
                            Timing.StopTimer("Energy minimizing interpolation -- Bend work");
                            return 0; // End of the road, cannot get angle difference.
                        }
                        else
                        {
                            ind0A = a.NumVertices - 1;
                        }
                    }
                }

                // Left neighbor of a; need wraparound for this one!
                int ind2A = i3;
                if (ind2A == i2)
                {
                    // Steps to the next vertex. Reaching NumVertices wraps to 0 on a closed
                    // contour, or ends with zero energy on an open one.
                    ind2A = ind2A + 1;
                    if (ind2A == a.NumVertices)
                    {
                        if (!a.Closed)
                        {
                            Timing.StopTimer("Energy minimizing interpolation -- Bend work");
                            return 0; // End of the road, cannot get angle difference.
                        }
                        else
                        {
                            ind2A = 0;
                        }
                    }
                }

                // First, shift the ends of a to respect the angle of b. Perturb more if it's actually farther off.
                Vector2 v0A = (a[ind0A].pos - a[i2].pos);
                // These legs use the contour's actual neighbours (ind0A and ind2A), not the
                // possibly collapsed i1 and i3, so both have a direction.
                Vector2 v2Ai = (a[ind2A].pos - a[i2].pos);

                // Difference of the two unit leg directions. Its squared length is 2 − 2cosθ,
                // where θ is the angle between the legs.
                Vector2 delta = v2Ai.NormalizedCopy() - v0A.NormalizedCopy();

                // The squared length drops below 1e-3 only when θ is under about 0.03 radians,
                // i.e. both neighbours lie in almost the same direction. There delta has no stable
                // direction, so the fixed value 100 is returned instead.
                if (delta.LengthSq() < 1e-3) //make numerical instability issues into heavy penalty
                {
                    Timing.StopTimer("Energy minimizing interpolation -- Bend work");
                    return 100;
                }
                delta.Normalize();

                // ind0A differs from i1 only when i1 == i2, so pA[0] sits on the corner vertex.
                // Moving it 0.1 along −delta gives that leg a short, nonzero length pointing
                // toward the ind0A side.
                if (ind0A != i1)
                {
                    pA[0] -= delta * 0.1;
                }
                if (ind2A != i3)
                {
                    // Same idea for the far leg: pA[2] coincides with the corner only when i3 ==
                    // i2, and it moves 0.1 along +delta, toward the ind2A side.
                    pA[2] += delta * 0.1;
                }
            }

            // Mirrors the a-side handling for b, with the same wraparound, open-end early return
            // and near-parallel penalty.
            if (j1 == j2 || j3 == j2)
            {
                // We won't to do this adjustment if the base vertex for our angle is not the segment we've already fixed.
                // Endpoint of b; need wraparound for this one!
                int ind0B = j1;
                if (ind0B == j2)
                {
                    ind0B = ind0B - 1;
                    if (ind0B == -1)
                    {
                        if (!b.Closed)
                        {
                            Timing.StopTimer("Energy minimizing interpolation -- Bend work");
                            return 0; // End of the road, cannot get angle difference.
                        }
                        else
                        {
                            ind0B = b.NumVertices - 1;
                        }
                    }
                }

                // Left neighbor of b; need wraparound for this one!
                int ind2B = j3;
                if (ind2B == j2)
                {
                    ind2B = ind2B + 1;
                    if (ind2B == b.NumVertices)
                    {
                        if (!b.Closed)
                        {
                            Timing.StopTimer("Energy minimizing interpolation -- Bend work");
                            return 0; // End of the road, cannot get angle difference.
                        }
                        else
                        {
                            ind2B = 0;
                        }
                    }
                }

                // Shift the ends of b. Perturb more if it's actually farther off.
                Vector2 v0B = (b[ind0B].pos - b[j2].pos);
                Vector2 v2Bi = (b[ind2B].pos - b[j2].pos);

                Vector2 delta = v2Bi.NormalizedCopy() - v0B.NormalizedCopy();

                if (delta.LengthSq() < 1e-3) //make numerical instability issues into heavy penalty
                {
                    Timing.StopTimer("Energy minimizing interpolation -- Bend work");
                    return 100;
                }
                delta.Normalize();

                if (ind0B != j1)
                {
                    pB[0] -= delta * 0.1;
                }
                if (ind2B != j3)
                {
                    pB[2] += delta * 0.1;
                }
            }
            
            // Legs from the corner to its first (v1) and third (v2) point, on a and on b, after
            // any nudging.
            Vector2 v1A = pA[0] - pA[1];
            Vector2 v1B = pB[0] - pB[1];
            Vector2 v2A = pA[2] - pA[1];
            Vector2 v2B = pB[2] - pB[1];

            // If both legs are blended linearly, v1(t) = (1−t)v1A + t·v1B and likewise for v2.
            // Then v2(t)·v1(t) = A1(1−t)² + 2·B1·t(1−t) + C1·t², which is why B1 is half the mixed
            // term.
            double A1 = v2A.Dot(v1A);
            double B1 = (v2B.Dot(v1A) + v2A.Dot(v1B)) / 2.0;
            double C1 = v2B.Dot(v1B);

            // The same expansion for the 2D cross product gives A2, B2 and C2.
            double A2 = v2A.CrossProduct(v1A);
            double B2 = (v2B.CrossProduct(v1A) + v2A.CrossProduct(v1B)) / 2.0;
            double C2 = v2B.CrossProduct(v1B);

            // U, V and W are the control points of a quadratic Bezier curve. At parameter t its
            // point is (dot, cross) of the blended legs, so the point's direction from the origin
            // is the corner angle at t. U is a's corner and W is b's corner.
            Vector2 U = new Vector2(A1, A2);
            Vector2 V = new Vector2(B1, B2);
            Vector2 W = new Vector2(C1, C2);

            // Cross products between the control points. They form the Bernstein coefficients α,
            // 2γ, μ of the quadratic that rootsB solves below.
            double alpha = U.CrossProduct(V);
            double gamma = U.CrossProduct(W) / 2.0;
            double mu = V.CrossProduct(W);

            // Polynomial coefficients for curve extreme parameters (setting derivative equal to zero)
            double d1 = C2 - 2.0 * B2 + A2;
            // d1·t² + d2·t + d3 is the cross-product quadratic A2(1−t)² + 2·B2·t(1−t) + C2·t²
            // rewritten in powers of t. Its roots are the t values where the blended legs become
            // parallel.
            double d2 = -2.0 * A2 + 2.0 * B2;
            double d3 = A2;
            var rootsA = Tools.RealQuadraticRoots(d1, d2, d3);

            // Check if there are extremes between 0 and 1.
            bool foundExtreme = false;
            // At a root inside (0,1) a positive dot product means the parallel legs point the same
            // way. The corner angle has then closed to zero and one leg has passed over the other.
            foreach (double r in rootsA)
            {
                if (r > 0 && r < 1)
                {
                    double e = A1 * Math.Pow((1 - r), 2) + B1 * 2 * r * (1 - r) + C1 * Math.Pow(r, 2);
                    if (e > 0) {
                        foundExtreme = true;
                        break;
                    }
                }
            }

            bool crossed = foundExtreme;


            // Figure out total angle to rotate.
            bool originInControlTriangle = GeometryFuncs.TriangleContainsPoint(U, V, W, Vector2.ZERO);
            double radicand = gamma * gamma - alpha * mu;
            // Angle between the starting and ending (dot, cross) directions, i.e. the change in
            // corner angle from a to b.
            double angBetweenTotal = GeometryFuncs.AngleBetweenVectors(U.NormalizedCopy(), W.NormalizedCopy());
            double angBetween;
            if (originInControlTriangle && radicand < 0)
            {
                // If the origin lies inside the control triangle and the rootsB quadratic has no
                // real root, the curve is taken to wind around the origin the long way. The
                // complementary angle 2π − angBetweenTotal is used.
                angBetween = Math.PI * 2 - angBetweenTotal;
            }
            else {
                angBetween = angBetweenTotal;
            }

            // Find minimal surface.
            double k = 0;
            // Solves α(1−t)² + 2γ·t(1−t) + μ·t² = 0 in power form. Each root in (0,1) is a point
            // where the curve turns.
            var rootsB = Tools.RealQuadraticRoots(alpha - 2.0 * gamma + mu, -2.0 * alpha + 2.0 * gamma, alpha);
            foreach (double r in rootsB)
            {
                if (r > 0 && r < 1)
                {
                    Vector2 e = U * Math.Pow(1 - r, 2) + V * 2 * r * (1 - r) + W * Math.Pow(r, 2);
                    // Curve points within 1e-3 of the origin give no usable direction, so they add
                    // nothing to k.
                    if (e.Length() > 1e-3)
                    {
                        double angf1 = GeometryFuncs.AngleBetweenVectors(e, U);
                        double angf2 = GeometryFuncs.AngleBetweenVectors(e, W);
                        // Adds the smaller of the angles from that point back to the start or end
                        // direction, i.e. how far the corner swings past its endpoints.
                        k += Math.Min(angf1, angf2);

                    }
                }
            }

            double ret;
            if (crossed)
            {
                // Example with the defaults: angBetween = 0.5 and k = 0 give 0.1·0.5 = 0.05; if
                // the legs crossed, pb raises this to 1000.05.
                ret = kb * Math.Pow(angBetween + mb * k, eb) + pb;
            }
            else {
                ret = kb*Math.Pow(angBetween + mb * k, eb);
            }

            Timing.StopTimer("Energy minimizing interpolation -- Bend work");
            return ret;
        }

        /// <summary>
        /// Pairs a correspondence with its energy so candidates can be compared; double.MaxValue
        /// marks an input that cannot be matched.
        /// </summary>
        protected class StrokeAndWork
        {
            public VertexCorrespondence correspondence;
            public double work;
        }

        /// <summary>
        /// Dynamic program over index pairs (i, j) that finds the cheapest monotone path from (0,0)
        /// to the last vertices of a and b. Each step advances a, b or both, and costs stretch work
        /// plus bend work. Empty contours return double.MaxValue.
        /// </summary>
        protected static StrokeAndWork PhysicallyBasedInterpolateHelperOld(Contour2 a, Contour2 b, double scaleA, double scaleB)
        {

            if (a.NumVertices == 0 || b.NumVertices == 0)
            {
                return new StrokeAndWork { correspondence = new VertexCorrespondence(), work = double.MaxValue };
            }

            Timing.StartTimer("Energy minimizing interpolation -- Total");

            // c[i,j] is the least accumulated work that reaches pair (i,j). aa and bb record
            // whether the last step on that cheapest path advanced a and/or b (1) or not (0).
            double[,] c = new double[a.NumVertices, b.NumVertices];
            int[,] aa = new int[a.NumVertices, b.NumVertices];
            int[,] bb = new int[a.NumVertices, b.NumVertices];

            c[0, 0] = 0;
            aa[0, 0] = 0;
            bb[0, 0] = 0;

            // Row-major order fills c[i−1,j], c[i,j−1] and c[i−1,j−1] before c[i,j] reads them.
            for (int i = 0; i < a.NumVertices; ++i)
            {
                for (int j = 0; j < b.NumVertices; ++j)
                {
                    if (i == 0 && j == 0)
                        continue;

                    double wA;
                    double wB;
                    double wAB;

                    // The bend triple's first point is the predecessor's own predecessor: i − 1 −
                    // aa[i−1,j] steps back once more along the stored path. This gives BendWork
                    // the two path edges that meet at (i−1,j).
                    if (i > 0)
                        wA = c[i - 1, j] + StretchWork(a, b, scaleA, scaleB, i - 1, j, i, j) + BendWork(a, b, i - 1 - aa[i - 1, j], j - bb[i - 1, j], i - 1, j, i, j);
                    else
                        wA = double.MaxValue;

                    if (j > 0)
                        wB = c[i, j - 1] + StretchWork(a, b, scaleA, scaleB, i, j - 1, i, j) + BendWork(a, b, i - aa[i, j - 1], j - 1 - bb[i, j - 1], i, j - 1, i, j);
                    else
                        wB = double.MaxValue;

                    if (i > 0 && j > 0)
                        wAB = c[i - 1, j - 1] + StretchWork(a, b, scaleA, scaleB, i - 1, j - 1, i, j) + BendWork(a, b, i - 1 - aa[i - 1, j - 1], j - 1 - bb[i - 1, j - 1], i - 1, j - 1, i, j);
                    else
                        wAB = double.MaxValue;

                    // On equal costs the a-only step wins, then the b-only step, then the
                    // diagonal.
                    if (wA <= wB && wA <= wAB)
                    {
                        c[i, j] = wA;
                        aa[i, j] = 1;
                        bb[i, j] = 0;
                    }
                    else if (wB <= wA && wB <= wAB)
                    {
                        c[i, j] = wB;
                        aa[i, j] = 0;
                        bb[i, j] = 1;
                    }
                    else
                    {
                        c[i, j] = wAB;
                        aa[i, j] = 1;
                        bb[i, j] = 1;
                    }
                }
            }

            // Work of the whole path, from the first vertex pair to the last.
            double minimizingWork = c[a.NumVertices - 1, b.NumVertices - 1];

            Polygon poly = new Polygon();
            poly.CreateContour();

            // Reconstruct the min edges into the final interpolation.
            int ii = a.NumVertices - 1;
            int jj = b.NumVertices - 1;

            VertexCorrespondence minCorrespondence = new VertexCorrespondence();

            // Walks back from the last pair by the stored step sizes. The loop stops at (0,0),
            // which is added after it, and Reverse puts the points in start-to-end order.
            while (ii > 0 || jj > 0)
            {
                minCorrespondence.points.Add(new VertexCorrespondence.InterpolatedPoint(a[ii].pos, b[jj].pos));
                int stepA = aa[ii, jj];
                int stepB = bb[ii, jj];
                ii -= stepA;
                jj -= stepB;
            }

            minCorrespondence.points.Add(new VertexCorrespondence.InterpolatedPoint(a[0].pos, b[0].pos));
            minCorrespondence.points.Reverse();

            var ret = new StrokeAndWork();
            ret.correspondence = minCorrespondence;
            ret.work = minimizingWork;

            // Take the best -edge- correspondence, and find a valid -vertex- correspondence from it.
            VertexCorrespondence newCorrespondence = new VertexCorrespondence();
            // The longer contour supplies every vertex and each gets the nearest proportional
            // index on the shorter one. Example: 5 vertices on a and 3 on b give positions 0, 0.5,
            // 1, 1.5, 2. Math.Round rounds halves to even by default, so the indices are 0, 0, 1,
            // 2, 2.
            if (a.vertices.Count >= b.vertices.Count)
            {
                for (int idx = 0; idx < a.vertices.Count; ++idx)
                {
                    double whereOnB = 0;

                    if (a.vertices.Count > 1)
                    {
                        whereOnB = (double)idx / (a.vertices.Count - 1);
                    }

                    double ind = whereOnB * (b.vertices.Count - 1);
                    int corInd = (int)Math.Round(ind);

                    newCorrespondence.points.Add(new VertexCorrespondence.InterpolatedPoint(a.vertices[idx].pos, b.vertices[corInd].pos));
                }
            }
            else
            {
                for (int idx = 0; idx < b.vertices.Count; ++idx)
                {
                    double whereOnA = 0;
                    if (b.vertices.Count > 1)
                    {
                        whereOnA = (double)idx / (b.vertices.Count - 1);
                    }
                    double ind = whereOnA * (a.vertices.Count - 1);
                    int corInd = (int)Math.Round(ind);

                    newCorrespondence.points.Add(new VertexCorrespondence.InterpolatedPoint(a.vertices[corInd].pos, b.vertices[idx].pos));
                }
            }
            // The pairing is marked closed only when both contours are closed.
            newCorrespondence.closed = a.Closed && b.Closed;
            ret.correspondence = newCorrespondence;
            MelsaTor.Timing.StopTimer("Energy minimizing interpolation -- Total");
            return ret;
        }

        // Only does one orientation.
        protected static StrokeAndWork PhysicallyBasedInterpolateHelper(Contour2 a, Contour2 b, double scaleA, double scaleB)
        {

            // Pairs vertices by proportional index (the longer contour leads) and scores the
            // pairing with BendWork only; scaleA and scaleB are accepted but not read here. Empty
            // contours return double.MaxValue.
            if (a.NumVertices == 0 || b.NumVertices == 0)
            {
                return new StrokeAndWork { correspondence = new VertexCorrespondence(), work = double.MaxValue };
            }

            Timing.StartTimer("Energy minimizing interpolation -- Total");

            VertexCorrespondence minCorrespondence = new VertexCorrespondence();
            // Work is the sum of BendWork over matched interior vertices. Contours of one or two
            // vertices add nothing and keep 0.
            double minimizingWork = 0;

            // Follow the A vertices.
            if (a.vertices.Count >= b.vertices.Count)
            {
                for (int idx = 0; idx < a.vertices.Count; ++idx)
                {
                    double whereOnB = 0;

                    if (a.vertices.Count > 1)
                    {
                        whereOnB = (double)idx / (a.vertices.Count - 1);
                    }

                    // Example: with 5 vertices on a and 3 on b the positions are 0, 0.5, 1, 1.5,
                    // 2. The small offset pushes each half upward, so the indices become 0, 1, 1,
                    // 2, 2 instead of the round-half-to-even 0, 0, 1, 2, 2.
                    double ind = whereOnB * (b.vertices.Count - 1) + 0.00001; // cheap trick to avoid half integer rounding disparity in MatLab vs. C#
                    int corInd = (int)Math.Round(ind);

                    minCorrespondence.points.Add(new VertexCorrespondence.InterpolatedPoint(a.vertices[idx].pos, b.vertices[corInd].pos));
                    int ib = corInd;
                    // A corner is scored only when both the leading vertex and its match have a
                    // neighbour on each side. Each triple is three consecutive vertices on each
                    // contour, so no index leaves the list.
                    if(idx > 0 && ib > 0 && idx < a.vertices.Count-1 && ib < b.vertices.Count-1)
                    {
                        minimizingWork += BendWork(a, b, idx - 1, ib - 1, idx, ib, idx + 1, ib + 1);
                    }
                }
            }
            else
            {
                for (int idx = 0; idx < b.vertices.Count; ++idx)
                {
                    double whereOnA = 0;
                    if (b.vertices.Count > 1)
                    {
                        whereOnA = (double)idx / (b.vertices.Count - 1);
                    }
                    double ind = whereOnA * (a.vertices.Count - 1) + 0.00001;
                    int corInd = (int)Math.Round(ind);

                    minCorrespondence.points.Add(new VertexCorrespondence.InterpolatedPoint(a.vertices[corInd].pos, b.vertices[idx].pos));
                    int ia = corInd;
                    if(idx > 0 && ia > 0 && idx < b.vertices.Count-1 && ia < a.vertices.Count-1)
                    {
                        minimizingWork += BendWork(a, b, ia - 1, idx - 1, ia, idx, ia + 1, idx + 1);
                    }
                }
            }
            minCorrespondence.closed = a.Closed && b.Closed;

            var ret = new StrokeAndWork();
            ret.correspondence = minCorrespondence;
            ret.work = minimizingWork;

            Timing.StopTimer("Energy minimizing interpolation -- Total");

            return ret;
        }

        /// <summary>
        /// Rejects inputs that differ in winding direction or are empty, reporting double.MaxValue.
        /// Otherwise it re-indexes both contours from a common starting segment and pairs them by
        /// proportional index.
        /// </summary>
        public static void FindMinForwardVertexCorrespondence(Contour2 a, Contour2 b, double scaleA, double scaleB, out double minWork, out VertexCorrespondence minCorrespondence)
        {
            if (a.Clockwise != b.Clockwise || a.vertices.Count == 0 || b.vertices.Count == 0)
            {
                minWork = double.MaxValue; // One contour was CW, and the other wasn't. It can't be interpolated.
                minCorrespondence = new VertexCorrespondence();
                return;
            }

            MelsaTor.Timing.StartTimer("FindMinForwardVertexCorrespondence");

            // Any call that passes the checks above reports zero work.
            minWork = 0.0d;

            // Choose two arbitrary starting rotations: in this case, the closest intersection above the center of mass with the vertical axis.
            // In other words, line up the medial axis.
            int ind1 = 0;
            // Vertical line through the center of mass. Every segment from vertex count to
            // count+1, wrapping to 0, is tested against it, and the one with the highest crossing
            // Y is kept. If no segment crosses, ind1 stays 0.
            Line2 interLineY1 = new Line2(a.CenterOfMass, new Vector2(0, 1));
            Vector2 interPtY1 = Vector2.ZERO;
            double myCoord1 = double.MinValue;
            for (int count = 0; count < a.vertices.Count; ++count)
            {
                LineSegment2 seg = new LineSegment2(a.vertices[count].pos, a.vertices[(count + 1) % a.vertices.Count].pos);
                if (seg.Intersects(interLineY1, out interPtY1))
                {
                    if (interPtY1.Y > myCoord1)
                    {
                        myCoord1 = interPtY1.Y;
                        ind1 = count;
                    }
                }
            }

            int ind1B = 0;
            // Same search on b, so both contours get a starting segment at the top of their
            // vertical line.
            Line2 interLineY1B = new Line2(b.CenterOfMass, new Vector2(0, 1));
            Vector2 interPtY1B = Vector2.ZERO;
            double myCoord1B = double.MinValue;
            for (int count = 0; count < b.vertices.Count; ++count)
            {
                LineSegment2 seg = new LineSegment2(b.vertices[count].pos, b.vertices[(count + 1) % b.vertices.Count].pos);
                if (seg.Intersects(interLineY1B, out interPtY1B))
                {
                    if (interPtY1B.Y > myCoord1B)
                    {
                        myCoord1B = interPtY1B.Y;
                        ind1B = count;
                    }
                }
            }

            // The pairing below reads positions from A and B, the contours that
            // GenerateShiftedContour returns for the chosen indices. The vertex counts still come
            // from a and b.
            Contour2 A = a.GenerateShiftedContour(ind1);
            Contour2 B = b.GenerateShiftedContour(ind1B);

            // Now that rotations are aligned, it should work pretty well to simply put corresponding vertices together.
            VertexCorrespondence corr = new VertexCorrespondence();
            // Proportional index pairing led by the contour with more vertices, as in the helpers
            // above; this copy has no rounding offset.
            if (a.vertices.Count >= b.vertices.Count)
            {
                for (int i = 0; i < a.vertices.Count; ++i)
                {
                    double whereOnB = 0;

                    if (a.vertices.Count > 1)
                    {
                        whereOnB = (double)i / (a.vertices.Count - 1);
                    }

                    double ind = whereOnB * (b.vertices.Count - 1);
                    int corInd = (int)Math.Round(ind);

                    corr.points.Add(new VertexCorrespondence.InterpolatedPoint(A.vertices[i].pos, B.vertices[corInd].pos));
                }
            }
            else
            {
                for (int i = 0; i < b.vertices.Count; ++i)
                {
                    double whereOnA = 0;

                    if (b.vertices.Count > 1)
                    {
                        whereOnA = (double)i / (b.vertices.Count - 1);
                    }

                    double ind = whereOnA * (a.vertices.Count - 1);
                    int corInd = (int)Math.Round(ind);

                    corr.points.Add(new VertexCorrespondence.InterpolatedPoint(A.vertices[corInd].pos, B.vertices[i].pos));
                }
            }

            // The result is closed only when both shifted contours are closed.
            corr.closed = A.Closed && B.Closed;

            minCorrespondence = corr;

            MelsaTor.Timing.StopTimer("FindMinForwardVertexCorrespondence");
        }

        /// <summary>
        /// Coarse-to-fine search over starting vertices of a. Each pass samples about aDiv start
        /// indices spread over [min, max] and scores each with PhysicallyBasedInterpolateHelper. It
        /// then narrows the range to one step around the best index. The search ends after a pass
        /// whose step has been raised to 1.
        /// </summary>
        public static void FindMinForwardVertexCorrespondenceOld(Contour2 a, Contour2 b, double scaleA, double scaleB, out double minWork, out VertexCorrespondence minCorrespondence)
        {
            minWork = double.MaxValue;
            minCorrespondence = null;
            int count = 0;
            int bestIndex = -1;
            
            // Binary search update, since we have an explicit correlation between indexes and cost.
            bool searching = false;
            // min and max bound the start indices searched in the current pass, beginning with all
            // of a.
            int min = 0;
            int max = a.NumVertices - 1;
            int aDiv = 5; // Since it's convex, 5 samples at a time usually works.

            minWork = double.MaxValue;
            minCorrespondence = null;

            // Indices already scored; rounding can land on the same index in later passes, and
            // this list stops it being scored twice.
            List<int> hits = new List<int>();

            while (!searching)
            {
                int arrayLen = max - min;
                // Step between samples. Example: 21 vertices gives range 20 and step 4, so samples
                // fall at 2, 6, 10, 14 and 18.
                double perturbIters = (double)arrayLen / aDiv;

                if (perturbIters < 1)
                {
                    perturbIters = 1;
                }

                // Sampling starts half a step into the range, so samples sit in the middle of
                // equal slices.
                double curArrayIndex = min + perturbIters / 2.0;

                while (curArrayIndex <= max)
                {
                    int ind = (int)Math.Round(curArrayIndex);
                    if (!hits.Contains(ind))
                    {
                        hits.Add(ind);
                        
                        Contour2 shifted = a.GenerateShiftedContour(ind);
                        var pBInterp = PhysicallyBasedInterpolateHelper(shifted, b, scaleA, scaleB);
                        count++;

                        if (pBInterp.work < minWork)
                        {
                            minWork = pBInterp.work;
                            minCorrespondence = pBInterp.correspondence;
                            bestIndex = ind;
                        }
                    }
                    curArrayIndex += perturbIters;
                }

                // A step of exactly 1 means every index in the range was visited, so this pass is
                // the last.
                if (perturbIters == 1)
                {
                    searching = true;
                }
                else
                {
                    // Narrows to one step around the best index. Example: best 10 with step 4
                    // gives [8, 12]; the next step is 0.8, raised to 1, so that pass samples 8,
                    // 10, 12 and 10 is skipped as already scored.
                    min = (int)Math.Floor(bestIndex - perturbIters / 2.0);
                    max = (int)Math.Ceiling(bestIndex + perturbIters / 2.0);

                    if (min < 0)
                    {
                        min = 0;
                    }

                    if (max > a.NumVertices - 1)
                    {
                        max = a.NumVertices - 1;
                    }
                }

            }

            // Result is always marked closed.
            minCorrespondence.closed = true;
        }

        // TECHNICALLY, this is a triangle interpolator. If we eventually get fully general mapping, then I'll need to add an additional parameter.
        public static VertexCorrespondence FindVertexCorrespondence(Contour2 a, Contour2 b)
        {
            // Chooses a correspondence between two contours. Closed pairs use
            // FindMinForwardVertexCorrespondence with b forward and then reversed; other pairs use
            // PhysicallyBasedInterpolateHelper with b forward and then reversed. The lower-work
            // result wins.
            VertexCorrespondence ret = null;

            // We must first normalize both polygons (uniform scaling only, no translation or rotation) to be within the standard [-inf, inf] range
            // that the E table uses. This keeps bend work consistent across interpolations.
            // We do this by scaling such that the polygon's largest dimension is within that range.
            double scaleA, scaleB;
            BoundingBox2 a_boundingBox = a.FindBoundingBox();
            BoundingBox2 b_boundingBox = b.FindBoundingBox();
            // Scale is the inverse of the larger bounding-box side. Example: a 4 × 2 box gives
            // scaleA = 0.25, so the largest dimension becomes 1.
            scaleA = 1.0 / Math.Max(a_boundingBox.Side.X, a_boundingBox.Side.Y);
            scaleB = 1.0 / Math.Max(b_boundingBox.Side.X, b_boundingBox.Side.Y);
            
            // Protect against divide by zero errors.
            if(double.IsInfinity(scaleA)) {
                // A zero-size box makes 1.0/0 positive infinity in double arithmetic rather than
                // throwing, so infinity is caught here and replaced by 1.
                scaleA = 1.0;
            }

            if (double.IsInfinity(scaleB))
            {
                scaleB = 1.0;
            }

            // Find the minimum energy surface between the edges.
            if (a.Closed && b.Closed)
            {
                // Deep copy contours to prevent clockwise issues.
                Polygon poly = new Polygon();
                Contour2 a_ = poly.CreateContour();
                Contour2 b_ = poly.CreateContour();

                // New List instances hold the vertices, so b_.Reverse() below reorders only b_'s
                // list and leaves b's list in its original order.
                a_.vertices = new List<Vertex2>(a.vertices);
                b_.vertices = new List<Vertex2>(b.vertices);

                Timing.StartTimer("Interpolation -- Finding edge correspondences -- Energy minimizing closed strokes");

                double minWorkA, minWorkB;
                VertexCorrespondence minCorrespondenceA, minCorrespondenceB;

                // Scores b as given, then in reversed order, so either winding direction of b can
                // be matched against a.
                FindMinForwardVertexCorrespondence(a_, b_, scaleA, scaleB, out minWorkA, out minCorrespondenceA);
                b_.Reverse();
                FindMinForwardVertexCorrespondence(a_, b_, scaleA, scaleB, out minWorkB, out minCorrespondenceB);

                Timing.StopTimer("Interpolation -- Finding edge correspondences -- Energy minimizing closed strokes");

                minCorrespondenceA.closed = true;
                minCorrespondenceB.closed = true;

                // Equal work selects the reversed-b result.
                if (minWorkA < minWorkB)
                {
                    return minCorrespondenceA;
                }
                else
                {
                    return minCorrespondenceB;
                }
            }
            else // brute-force open stroke case
            {
                Timing.StartTimer("Interpolation -- Finding edge correspondences -- Energy minimizing open strokes");

                StrokeAndWork simpleLoop = PhysicallyBasedInterpolateHelper(a, b, scaleA, scaleB);

                // The open case reverses b itself, so it is reversed again after scoring to give
                // the caller back its original order.
                b.Reverse();

                StrokeAndWork simpleLoopReverse = PhysicallyBasedInterpolateHelper(a, b, scaleA, scaleB);
            
                b.Reverse();

                Timing.StopTimer("Interpolation -- Finding edge correspondences -- Energy minimizing open strokes");

                // Equal work keeps the forward-b result.
                if (simpleLoop.work <= simpleLoopReverse.work)
                {
                    ret = simpleLoop.correspondence;
                }
                else
                {
                    ret = simpleLoopReverse.correspondence;
                }

                ret.closed = false;
                return ret;
            }
        }

        /// <summary>
        /// Returns the edge's cached correspondence if present. Otherwise it copies the two key
        /// polygons at the edge ends, centers them on the billboard position and matches their
        /// first contours. The tesselated result is stored on the edge, and later calls return that
        /// same object.
        /// </summary>
        public static VertexCorrespondence FindOrGenerateEdgeCorrespondence(InterpolationGroup g, Edge2 edge, Billboard billboard)
        {
            if (edge.cachedData != null) {
                return (VertexCorrespondence)edge.cachedData;
            }

            Timing.StartTimer("FindOrGenerateEdgeCorrespondence");

            // Each edge endpoint position is resolved to the key view placed there, which supplies
            // the smoothed polygon and orientation.
            KeyView kA = g.FindPoint(edge.a.pos);
            KeyView kB = g.FindPoint(edge.b.pos);

            // Make copies to avoid modifying the key polygons
            Polygon polyA = new Polygon(kA.spline.SmoothPolygon);
            Polygon polyB = new Polygon(kB.spline.SmoothPolygon);

            // Sync up as if all polygons are centered at the origin. This makes it so we're only working with relative displacements, so we don't have to worry about normal issues.
            polyA.Translate(-billboard.GetPosition(kA.Orientation));
            polyB.Translate(-billboard.GetPosition(kB.Orientation));

            // Keys with different numbers of contours throw; when the counts match, only contour 0
            // is matched.
            if (polyA.contours.Count != polyB.contours.Count)
            {
                throw new Exception("Impossible interpolation");
            }

            VertexCorrespondence ret = FindVertexCorrespondence(polyA.contours[0], polyB.contours[0]);
            // Tesselate runs before caching, so every later request gets the tesselated
            // correspondence.
            ret.Tesselate();

            edge.cachedData = ret;

            Timing.StopTimer("FindOrGenerateEdgeCorrespondence");

            return ret;
        }

        /// <summary>
        /// Returns the triangle's cached three-way correspondence if present. Otherwise it takes
        /// the correspondences of edges 0 and 1, flips or reverses them to fit the triangle's
        /// vertex order and B's winding, and joins them at each vertex of B. The result is stored
        /// on the triangle.
        /// </summary>
        public static VertexCorrespondence3 FindOrGenerateTriangleCorrespondence(InterpolationGroup g, Contour2 triangle, Billboard billboard)
        {
            if (triangle.cachedData != null)
            {
                return (VertexCorrespondence3)triangle.cachedData;
            }

            Timing.StartTimer("FindOrGenerateTriangleCorrespondence");

            KeyView kA = g.FindPoint(triangle.V0.pos);
            KeyView kB = g.FindPoint(triangle.V1.pos);
            KeyView kC = g.FindPoint(triangle.V2.pos);

            // Make copies to avoid modifying the key polygons
            Polygon polyA = new Polygon(kA.spline.SmoothPolygon);
            // Copies keep the key polygons unchanged, and they are centered on the billboard
            // exactly as in the edge case, so positions compare with the edge correspondences.
            Polygon polyB = new Polygon(kB.spline.SmoothPolygon);
            Polygon polyC = new Polygon(kC.spline.SmoothPolygon);

            // Sync up as if all polygons are centered at the origin. This makes it so we're only working with relative displacements, so we don't have to worry about normal issues.
            polyA.Translate(-billboard.GetPosition(kA.Orientation));
            polyB.Translate(-billboard.GetPosition(kB.Orientation));
            polyC.Translate(-billboard.GetPosition(kC.Orientation));

            // All three keys must have the same number of contours, or the triangle throws.
            if (polyA.contours.Count != polyB.contours.Count || polyA.contours.Count != polyC.contours.Count)
            {
                throw new Exception("Impossible interpolation");
            }

            // Get A to B and A to C
            VertexCorrespondence q = FindOrGenerateEdgeCorrespondence(g, triangle.edges[0], billboard);
            // q comes from edge 0 and r from edge 1; each may be served from the edge cache.
            VertexCorrespondence r = FindOrGenerateEdgeCorrespondence(g, triangle.edges[1], billboard);
            
            // Align me to my parents! (best effort)
            if (!ReferenceEquals(triangle.edges[0].a, triangle.vertices[0])) {
                // When the edge's a endpoint is not the triangle's vertex 0 (compared by
                // reference), a copy is swapped so its a side fits the triangle. The cached edge
                // correspondence is not altered.
                q = new VertexCorrespondence(q);
                q.Swap();
            }

            if (!ReferenceEquals(triangle.edges[1].a, triangle.vertices[1]))
            {
                r = new VertexCorrespondence(r);
                r.Swap();
            }

            
            // Rebuilds the B-side shape from each correspondence: q at 1.0 gives its b side and r
            // at 0.0 gives its a side. Each is compared with B's winding below.
            var polyBViaQ = q.DoInterpolation(1.0);
            var polyBViaR = r.DoInterpolation(0.0);

            // Sanity check; not sure how the "polyBViaQ" above ends up reversed, but it is reversed.
            // This does NOT damage the lines.
            if (polyBViaQ.contours[0].Clockwise != polyB.contours[0].Clockwise) {
                // A correspondence whose rebuilt B side winds the other way from polyB is reversed
                // so both follow B's direction.
                q.Reverse();
            }
            
            if (polyBViaR.contours[0].Clockwise != polyB.contours[0].Clockwise)
            {
                r.Reverse();
            }

            // Now bridge B and C together to find vertex correspondence.
            VertexCorrespondence3 ret = new VertexCorrespondence3();
            // For each vertex of B, interpsToB collects q's a-side partners and interpsToC
            // collects r's b-side partners, both matched by exact position equality. Duplicates
            // are removed with ToUniqueList.
            foreach(Vertex2 v in polyB.vertices)
            {
                // Locate the corresponding points to vertex v in the other interpolation sets (pointsToB and pointsToC), and store them in a list.
                List<Vector2> interpsToB = q.points.Where(p => p.b == v.pos).Select(p => p.a).ToUniqueList();
                List<Vector2> interpsToC = r.points.Where(p => p.a == v.pos).Select(p => p.b).ToUniqueList();
                
                // Rule: whichever list has more, that's what I'll follow in finding the corresponding points to A and C. (Use linear map)
                if (interpsToB.Count >= interpsToC.Count)
                {
                    // The longer partner list leads and maps onto the shorter one by proportional
                    // index. Example: 3 entries against 2 give positions 0, 0.5, 1, which round to
                    // indices 0, 0, 1.
                    for (int i = 0; i < interpsToB.Count; ++i)
                    {
                        double whichIndexInC = 0;
                        if (interpsToB.Count > 1)
                        {
                            whichIndexInC = (double)i / (interpsToB.Count - 1);
                        }

                        double ind = whichIndexInC * (interpsToC.Count - 1);
                        int corInd = (int)Math.Round(ind);

                        // If the other list is empty, this vertex of B produces no triple.
                        if (interpsToC.Count > 0)
                        {
                            ret.points.Add(new VertexCorrespondence3.InterpolatedPoint(interpsToB[i], v.pos, interpsToC[corInd]));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < interpsToC.Count; ++i)
                    {
                        double whichIndexInB = 0;
                        if (interpsToC.Count > 1)
                        {
                            whichIndexInB = (double)i / (interpsToC.Count - 1);
                        }

                        double ind = whichIndexInB * (interpsToB.Count - 1);
                        int corInd = (int)Math.Round(ind);

                        if (interpsToB.Count > 0)
                        {
                            ret.points.Add(new VertexCorrespondence3.InterpolatedPoint(interpsToB[corInd], v.pos, interpsToC[i]));
                        }
                    }
                }
            }
            // The result is closed only when both edge correspondences are closed.
            ret.closed = q.closed && r.closed;
            
            triangle.cachedData = ret;

            Timing.StopTimer("FindOrGenerateTriangleCorrespondence");

            return ret;
        }

        /// <summary>
        /// Polygon for parameter interp along an edge, read from the edge's correspondence, which
        /// is built and cached on first use.
        /// </summary>
        public static Polygon InterpolatePolygons(InterpolationGroup g, Edge2 edge, double interp, Billboard billboard)
        {
            Timing.StartTimer("Interpolation -- Finding edge correspondences");
            VertexCorrespondence corr = FindOrGenerateEdgeCorrespondence(g, edge, billboard);
            Timing.StopTimer("Interpolation -- Finding edge correspondences");

            var depthSensitive = false; //Depth sensitive interpolation is an UNFINISHED FEATURE

            // The returned polygon comes from the correspondence's DoInterpolation for interp.
            Polygon ret = corr.DoInterpolation(interp);

            if (depthSensitive) {
                double theta = interp * Math.PI / 2;
                for(int i = 0; i < corr.points.Count; ++i)
                {
                    var pt = corr.points[i];
                    LineSegment2 line = new LineSegment2(pt.a, pt.b);
                    Line2 half = new Line2(new Vector2(0, 0), Vector2.UNIT_Y);
                    double originalField = pt.a.X;
                    double otherField = pt.b.X;
                    double angleAround = Math.PI - theta;
                    double ellipseAngle = Math.Atan(-otherField/originalField * Math.Tan(angleAround));
                    var unitCircleFun = new Vector2(originalField * Math.Cos(ellipseAngle), otherField * Math.Sin(ellipseAngle));
                    
                    if (angleAround > Math.PI/2 && angleAround <= 3*Math.PI/2) {
                        unitCircleFun.X = -unitCircleFun.X;
                        unitCircleFun.Y = -unitCircleFun.Y;
                    }

                    Angle placeToGo = new Angle(-theta);
                    var rotated = placeToGo.RotateVector(unitCircleFun);
                    ret.contours[0].vertices[i].pos.X = rotated.X;
                }
            }

            return ret;
        }

        /// <summary>
        /// Polygon inside a triangle: fA, fB and fC are passed to the three-way correspondence as
        /// the weights of the A, B and C keys.
        /// </summary>
        public static Polygon InterpolatePolygonsTri(InterpolationGroup g, Contour2 triangle, double fA, double fB, double fC, Billboard b)
        {
            Timing.StartTimer("Interpolation -- Finding triangle correspondences");
            VertexCorrespondence3 corr = FindOrGenerateTriangleCorrespondence(g, triangle, b);
            Timing.StopTimer("Interpolation -- Finding triangle correspondences");
            
            return corr.DoInterpolation(fA, fB, fC);
        }
        
        /// <summary>
        /// Turns a single key into a polygon in the same frame as interpolated shapes: a copy of
        /// its smooth polygon, moved by the negative billboard position for its orientation.
        /// </summary>
        public static Polygon ConvertPointToPolygon(InterpolationGroup g, KeyView p, Billboard billboard)
        {
            Polygon ret = new Polygon(p.spline.SmoothPolygon);

            // Sync up as if all polygons are centered at the origin. This makes it so we're only working with relative displacements, so we don't have to worry about normal issues.
            ret.Translate(-billboard.GetPosition(p.Orientation));

            return ret;
        }
    }
}
