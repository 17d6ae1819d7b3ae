/*
 * Holds a surface's points, an integer Faces array and vertex normals, all set once by code in the
 * same assembly. ToString joins the stored point text with the Faces values.
 */
using Point3D = SpinFire.LinearAlgebra.Primitives.Point3D;
using Vector3D = SpinFire.LinearAlgebra.Primitives.Vector3D;

namespace SpinFire.Scripting.API.Geometry
{
    public sealed class Surface
    {
        public LinearAlgebra.Primitives.Point3D[] Points { get; }

        public int[] Faces { get; }

        public Vector3D[] VertexNormals { get; }

        public override string ToString()
        {
            // A null Faces prints as empty brackets, such as "text []", while Faces {0, 1, 2}
            // gives "text [0, 1, 2]".
            var facesText = Faces != null ? string.Join(", ", Faces) : string.Empty;
            return _pointsText + " [" + facesText + "]";
        }

        internal Surface(LinearAlgebra.Primitives.Point3D[] p, int[] f, Vector3D[] vn, string pointsText)
        {
            _pointsText = pointsText;
            Points = p;
            Faces = f;
            VertexNormals = vn;
        }

        private readonly string _pointsText;
    }
}
