using System;
using System.Windows.Forms;
using CommonTools;

namespace PhysicsTestbed
{
    partial class AngleControl
    {
        /// <summary>
        /// Limits tempTheta to [tMin.x, tMax.x]; angles wrap at 2π, so the nearer bound decides
        /// whether to clamp or to shift by a full turn.
        /// </summary>
        void ClampTheta()
        {
            // Let's think about each stroke of this visibility constaintr independently
            // Clamp tempTheta to only things that are facing us

            EdgeStrokeConstraint constraint = selectedStroke.edgeStrokeConstraint;

            // No curve string: a plain clamp to the range.
            if (constraint.curveString == null)
            {
                if (tempTheta < constraint.tMin.x)
                {
                    tempTheta = constraint.tMin.x;
                }
                if (tempTheta > constraint.tMax.x)
                {
                    tempTheta = constraint.tMax.x;
                }
                return;
            }

            CurveLine startCurveLine = constraint.curveString.Curves[0];
            CurveLine endCurveLine = constraint.curveString.Curves[constraint.curveString.Curves.Count - 1];

            // Check if we need to clamp (outside the part of the stroke we can orient
            if (tempTheta < constraint.tMin.x)
            {
                // Clamp to tMin only when tMin is closer than tMax going the other way round the
                // circle, and tMin lies no further than the first curve's thetaB (1e-5 tolerance).
                if ((Math.Abs(tempTheta - constraint.tMin.x) < 2 * Math.PI - Math.Abs(tempTheta - constraint.tMax.x)) && constraint.tMin.x <= startCurveLine.thetaB + 0.00001)
                {
                    tempTheta = constraint.tMin.x;
                }
                else if (Math.Abs(tempTheta - constraint.tMax.x + Math.PI * 2) <= 0.000001)
                {
                    tempTheta -= Math.PI * 2;
                }
            }
            // Mirror of the lower-bound case, checked against the last curve's thetaA.
            if (tempTheta > constraint.tMax.x)
            {
                if ((Math.Abs(tempTheta - constraint.tMax.x) < 2 * Math.PI - Math.Abs(tempTheta - constraint.tMin.x)) && constraint.tMax.x + 0.00001 >= endCurveLine.thetaA)
                {
                    tempTheta = constraint.tMax.x;
                }
                else if (Math.Abs(tempTheta - constraint.tMin.x - Math.PI * 2) <= 0.000001)
                {
                    tempTheta += Math.PI * 2;
                }
            }
        }

        /// <summary>
        /// Limits tempPhi to [phiMin.x, phiMax.x]; with a curve string it also snaps tempTheta to
        /// the matching curve's end angle.
        /// </summary>
        void ClampPhi()
        {
            // Let's think about each stroke of this visibility constaintr independently
            // Clamp tempTheta to only things that are facing us

            EdgeStrokeConstraint constraint = selectedStroke.edgeStrokeConstraint;

            if (constraint.curveString == null)
            {
                if (tempPhi < constraint.phiMin.x)
                {
                    // Nearer bound on the circle wins; a value exactly one turn off the other
                    // bound is shifted a full turn instead.
                    if ((Math.Abs(tempPhi - constraint.phiMin.x) < 2 * Math.PI - Math.Abs(tempPhi - constraint.phiMax.x)))
                    {
                        tempPhi = constraint.phiMin.x;
                    }
                    else if (Math.Abs(tempPhi - constraint.phiMax.x + Math.PI * 2) <= 0.000001)
                    {
                        tempPhi -= Math.PI * 2;
                    }
                }
                if (tempPhi > constraint.phiMax.x)
                {
                    if ((Math.Abs(tempPhi - constraint.phiMax.x) < 2 * Math.PI - Math.Abs(tempPhi - constraint.phiMin.x)))
                    {
                        tempPhi = constraint.phiMax.x;
                    }
                    else if (Math.Abs(tempPhi - constraint.phiMin.x - Math.PI * 2) <= 0.000001)
                    {
                        tempPhi += Math.PI * 2;
                    }
                }
                return;
            }

            CurveLine startCurveLine = constraint.curveString.Curves[0];
            CurveLine endCurveLine = constraint.curveString.Curves[constraint.curveString.Curves.Count - 1];

            // Phi range split evenly over the curves, e.g. range 1.2 over 4 curves gives 0.3 per
            // curve.
            double changeInPhiPerCurve = (constraint.phiMax.x - constraint.phiMin.x) / constraint.curveString.Curves.Count;

            // Check if we need to clamp (outside the part of the stroke we can orient
            if (tempPhi < constraint.phiMin.x)
            {
                // How many whole curve steps below phiMin; e.g. 0.7 below with 0.3 per curve gives
                // index 2.
                int curveIndex = (int)Math.Floor((constraint.phiMin.x - tempPhi) / changeInPhiPerCurve);
                // Within one step of phiMin: snap to the range start and the first curve's thetaB.
                if (curveIndex <= 0)
                {
                    tempPhi = constraint.phiMin.x;
                    tempTheta = startCurveLine.thetaB;
                }
                else if (curveIndex < constraint.curveString.Curves.Count - 1)
                {
                    tempPhi = constraint.phiMin.x + changeInPhiPerCurve * curveIndex;
                    tempTheta = constraint.curveString.Curves[constraint.curveString.Curves.Count - 1 - curveIndex].thetaB;
                }
            }
            if (tempPhi > constraint.phiMax.x)
            {
                // Steps above phiMax, counted the same way as below.
                int curveIndex = (int)Math.Floor((tempPhi - constraint.phiMax.x) / changeInPhiPerCurve);
                if (curveIndex <= 0)
                {
                    tempPhi = constraint.phiMax.x;
                    tempTheta = startCurveLine.thetaA;
                }
                else if (curveIndex < constraint.curveString.Curves.Count - 1)
                {
                    tempPhi = constraint.phiMin.x + changeInPhiPerCurve * curveIndex;
                    tempTheta = constraint.curveString.Curves[constraint.curveString.Curves.Count - 1 - curveIndex].thetaA;
                }
            }
        }
    }
}
