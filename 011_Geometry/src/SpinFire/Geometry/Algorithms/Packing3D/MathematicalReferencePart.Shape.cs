using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry.Algorithms.Packing3D
{
    public partial class MathematicalReferencePart
    {
        /// <summary>
        /// A part from its triangle mesh: the points and a face list in which every face is its
        /// vertex count (3) followed by that many point indices. The box is the mesh's bounds.
        /// </summary>
        public MathematicalReferencePart(IEnumerable<Point3D> points, IEnumerable<int> faceList, double marginLeftRight, double marginUpDown, double marginFrontBack)
            : this(new ContactPoint(points, faceList), marginLeftRight, marginUpDown, marginFrontBack)
        {
        }

        private MathematicalReferencePart(ContactPoint shape, double marginLeftRight, double marginUpDown, double marginFrontBack)
            : this(new Box3D(shape.Vertices), marginLeftRight, marginUpDown, marginFrontBack)
        {
            Shape = shape;
        }

        /// <summary>The part's triangle mesh in its own coordinates.</summary>
        internal ContactPoint Shape { get; private set; }

        partial void CopyShape(MathematicalReferencePart other) => Shape = other.Shape;
    }
}
