using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Visualize.Utilities
{
    public static partial class HpsConversionExtensions
    {
        public static Matrix4x4F ToMatrixF(this HPS.MatrixKit matrix) => MatrixConversions.ToMatrix4x4F(matrix);

        public static List<Vector3F> ToVector3FList(this IEnumerable<HPS.Point> points) => points.Select(p => new Vector3F(p.x, p.y, p.z)).ToList();
    }
}
