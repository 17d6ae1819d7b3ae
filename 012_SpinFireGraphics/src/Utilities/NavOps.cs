using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>Points found while walking edges and boundaries.</summary>
    public static class NavOps
    {
        /// <summary>The average of the points (the origin when there are none).</summary>
        public static Point3D CalculateVertexAverage(IEnumerable<Point3D> points)
        {
            double x = 0, y = 0, z = 0;
            int count = 0;
            foreach (var point in points)
            {
                x += point.X;
                y += point.Y;
                z += point.Z;
                count++;
            }

            return count == 0 ? Point3D.Origin : new Point3D(x / count, y / count, z / count);
        }
    }
}
