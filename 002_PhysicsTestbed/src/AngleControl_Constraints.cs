/*
 * Keeps the orientation angles tempTheta and tempPhi inside the range that the selected surface's
 * edge stroke constraint allows. Without a curve string each angle is held between its min and
 * max; with one, the first and last curves decide where theta may stop, and phi overshoot snaps to
 * a per-curve step. selectedStroke must be set before either method runs, and ClampPhi can also
 * rewrite tempTheta, so the caller's order decides which theta stands.
 */
using System;
using System.Windows.Forms;
using MelsaTor;

namespace PhysicsTestbed
{
    partial class AngleControl
    {
        /// <summary>
        /// The surface whose edge stroke is being oriented, and the angles being clamped.
        /// </summary>
        CustomSurface selectedStroke;
        /// <summary>
        /// Working angles in radians, read and rewritten in place by both clamp methods.
        /// </summary>
        double tempTheta, tempPhi;

        void ClampTheta()
        {
            // Let's think about each stroke of this visibility constaintr independently
            // Clamp tempTheta to only things that are facing us

            EdgeStrokeConstraint constraint = selectedStroke.edgeStrokeConstraint;

            // With no curve string theta is a plain clamp: a range of 0.5 to 2.0 turns 0.1 into
            // 0.5 and 2.3 into 2.0.
            if (constraint.curveString == null)
            {
                if (tempTheta < constraint.tMin.X)
                {
                    tempTheta = constraint.tMin.X;
                }
                if (tempTheta > constraint.tMax.X)
                {
                    tempTheta = constraint.tMax.X;
                }
                return;
            }

            CurveLine startCurveLine = constraint.curveString.Curves[0];
            CurveLine endCurveLine = constraint.curveString.Curves[constraint.curveString.Curves.Count - 1];

            // Check if we need to clamp (outside the part of the stroke we can orient
            if (tempTheta < constraint.tMin.X)
            {
                // Snap to tMin only when it is nearer than tMax reached the other way round the
                // circle, and tMin does not lie past the first curve's thetaB (0.00001 slack).
                // With tMin 0.5, tMax 2.0 and theta 0.2, 0.3 < 2π − 1.8 ≈ 4.48, so theta becomes
                // 0.5. Otherwise theta moves, by −2π, only when it lies within 0.000001 of tMax −
                // 2π.
                if ((Math.Abs(tempTheta - constraint.tMin.X) < 2 * Math.PI - Math.Abs(tempTheta - constraint.tMax.X)) && constraint.tMin.X <= startCurveLine.thetaB + 0.00001)
                {
                    tempTheta = constraint.tMin.X;
                }
                else if (Math.Abs(tempTheta - constraint.tMax.X + Math.PI * 2) <= 0.000001)
                {
                    tempTheta -= Math.PI * 2;
                }
            }
            if (tempTheta > constraint.tMax.X)
            {
                // Mirror of the lower case, with the curve-end test against the last curve's
                // thetaA.
                if ((Math.Abs(tempTheta - constraint.tMax.X) < 2 * Math.PI - Math.Abs(tempTheta - constraint.tMin.X)) && constraint.tMax.X + 0.00001 >= endCurveLine.thetaA)
                {
                    tempTheta = constraint.tMax.X;
                }
                else if (Math.Abs(tempTheta - constraint.tMin.X - Math.PI * 2) <= 0.000001)
                {
                    tempTheta += Math.PI * 2;
                }
            }
        }

        void ClampPhi()
        {
            // Let's think about each stroke of this visibility constaintr independently
            // Clamp tempTheta to only things that are facing us

            EdgeStrokeConstraint constraint = selectedStroke.edgeStrokeConstraint;

            if (constraint.curveString == null)
            {
                // Without a curve string phi uses the same wrap-aware choice as theta, with no
                // curve-end condition.
                if (tempPhi < constraint.phiMin.X)
                {
                    if ((Math.Abs(tempPhi - constraint.phiMin.X) < 2 * Math.PI - Math.Abs(tempPhi - constraint.phiMax.X)))
                    {
                        tempPhi = constraint.phiMin.X;
                    }
                    else if (Math.Abs(tempPhi - constraint.phiMax.X + Math.PI * 2) <= 0.000001)
                    {
                        tempPhi -= Math.PI * 2;
                    }
                }
                if (tempPhi > constraint.phiMax.X)
                {
                    if ((Math.Abs(tempPhi - constraint.phiMax.X) < 2 * Math.PI - Math.Abs(tempPhi - constraint.phiMin.X)))
                    {
                        tempPhi = constraint.phiMax.X;
                    }
                    else if (Math.Abs(tempPhi - constraint.phiMin.X - Math.PI * 2) <= 0.000001)
                    {
                        tempPhi += Math.PI * 2;
                    }
                }
                return;
            }

            CurveLine startCurveLine = constraint.curveString.Curves[0];
            CurveLine endCurveLine = constraint.curveString.Curves[constraint.curveString.Curves.Count - 1];

            // The phi range is split evenly over the curves, so overshoot is measured in whole
            // curve steps.
            double changeInPhiPerCurve = (constraint.phiMax.X - constraint.phiMin.X) / constraint.curveString.Curves.Count;

            // Check if we need to clamp (outside the part of the stroke we can orient
            if (tempPhi < constraint.phiMin.X)
            {
                // Example: phiMin 0, phiMax 1 and four curves give a step of 0.25; phi −0.6 gives
                // index floor(2.4) = 2, so phi becomes 0.5 and theta takes Curves[1].thetaB. An
                // overshoot under one step snaps to phiMin and the first curve; an index of Count
                // − 1 or more leaves both angles as they were.
                int curveIndex = (int)Math.Floor((constraint.phiMin.X - tempPhi) / changeInPhiPerCurve);
                if (curveIndex <= 0)
                {
                    tempPhi = constraint.phiMin.X;
                    tempTheta = startCurveLine.thetaB;
                }
                else if (curveIndex < constraint.curveString.Curves.Count - 1)
                {
                    tempPhi = constraint.phiMin.X + changeInPhiPerCurve * curveIndex;
                    tempTheta = constraint.curveString.Curves[constraint.curveString.Curves.Count - 1 - curveIndex].thetaB;
                }
            }
            if (tempPhi > constraint.phiMax.X)
            {
                // Above phiMax the overshoot is counted from phiMax, but the new phi is still
                // counted up from phiMin: phi 1.3 in the example gives index 1, phi 0.25 and theta
                // from Curves[2].thetaA.
                int curveIndex = (int)Math.Floor((tempPhi - constraint.phiMax.X) / changeInPhiPerCurve);
                if (curveIndex <= 0)
                {
                    tempPhi = constraint.phiMax.X;
                    tempTheta = endCurveLine.thetaA;
                }
                else if (curveIndex < constraint.curveString.Curves.Count - 1)
                {
                    tempPhi = constraint.phiMin.X + changeInPhiPerCurve * curveIndex;
                    tempTheta = constraint.curveString.Curves[constraint.curveString.Curves.Count - 1 - curveIndex].thetaA;
                }
            }
        }
    }
}
