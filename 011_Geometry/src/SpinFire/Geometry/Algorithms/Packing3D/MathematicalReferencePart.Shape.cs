using System.Linq;

namespace SpinFire.Geometry.Algorithms.Packing3D
{
    public partial class MathematicalReferencePart
    {
        /// <summary>A part with its triangle mesh; the box is the mesh's bounds.</summary>
        internal MathematicalReferencePart(ContactPoint shape, double marginLeftRight, double marginUpDown, double marginFrontBack)
            : this(new Box3D(shape.Vertices), marginLeftRight, marginUpDown, marginFrontBack)
        {
            Shape = shape;
        }

        /// <summary>The part's triangle mesh in its own coordinates.</summary>
        internal ContactPoint Shape { get; private set; }

        partial void CopyShape(MathematicalReferencePart other) => Shape = other.Shape;
    }
}
