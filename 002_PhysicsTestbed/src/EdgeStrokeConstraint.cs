using System.Collections.Generic;
using MelsaTor;

namespace PhysicsTestbed
{
    /// <summary>
    /// The range of angles (theta, phi) at which an edge stroke can be oriented; X of each bound
    /// is the angle. With a curve string, each curve covers an equal share of the phi range.
    /// </summary>
    public class EdgeStrokeConstraint
    {
        public Vector2 tMin;
        public Vector2 tMax;
        public Vector2 phiMin;
        public Vector2 phiMax;
        public CurveString curveString;
    }

    public class CurveString
    {
        public List<CurveLine> Curves = new List<CurveLine>();
    }

    /// <summary>
    /// A curve of a curve string, facing the viewer from theta angle thetaA to thetaB.
    /// </summary>
    public class CurveLine
    {
        public double thetaA;
        public double thetaB;
    }
}
