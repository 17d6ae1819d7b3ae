using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>Measures on an edge given as the chain of its points.</summary>
    public static class EdgeOps
    {
        /// <summary>The length of the chain: the distances between consecutive points, added up (0 for fewer than two points).</summary>
        public static double SumOfEdgeLengths(IList<Point3D> points)
        {
            double length = 0;
            for (int i = 1; i < points.Count; i++)
            {
                length += (points[i] - points[i - 1]).Length();
            }

            return length;
        }
    }
}
