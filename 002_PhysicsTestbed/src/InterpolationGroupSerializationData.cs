/*
 * A plain container with one field, a list of KeyView points.
 */
using System.Collections.Generic;
using MelsaTor;

namespace PhysicsTestbed
{
    public class InterpolationGroupSerializationData
    {
        public List<KeyView> points;
    }
}
