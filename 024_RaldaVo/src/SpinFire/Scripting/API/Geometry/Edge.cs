/*
 * Pairs an edge's points with preformatted text, both set once by code in the same assembly.
 */
using Point3D = SpinFire.LinearAlgebra.Primitives.Point3D;

namespace SpinFire.Scripting.API.Geometry
{
    public sealed class Edge
    {
        public LinearAlgebra.Primitives.Point3D[] Points { get; }

        public override string ToString()
        {
            // Returns the stored text as it was given, so it is not rebuilt if entries in the
            // Points array are later replaced.
            return _pointsText;
        }

        internal Edge(LinearAlgebra.Primitives.Point3D[] p, string pointsText)
        {
            _pointsText = pointsText;
            Points = p;
        }

        private readonly string _pointsText;
    }
}
