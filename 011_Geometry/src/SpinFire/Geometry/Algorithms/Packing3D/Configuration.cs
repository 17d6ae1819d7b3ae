using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry.Algorithms.Packing3D
{
    /// <summary>
    /// One placed copy of a reference part: which part, and where it is moved to.
    /// </summary>
    public class Configuration
    {
        public Configuration(Matrix4x4D transformation, int indexOfReferencePart)
        {
            Transformation = transformation;
            IndexOfReferencePart = indexOfReferencePart;
        }

        public Configuration(Configuration other) : this(other.Transformation, other.IndexOfReferencePart)
        {
        }

        public Matrix4x4D Transformation { get; set; }

        public int IndexOfReferencePart { get; }

        /// <summary>The part's box (margins included) moved by the transformation.</summary>
        public Box3D GetTransformedBounds(IList<MathematicalReferencePart> referenceParts) =>
            referenceParts[IndexOfReferencePart].BoxMinMaxPoints.Transform(Transformation);

        /// <summary>Writes the moved part box into <paramref name="bounds"/> without allocating.</summary>
        internal void UpdateTransformedShape(IList<MathematicalReferencePart> referenceParts, ref BoundingBox bounds)
        {
            var box = referenceParts[IndexOfReferencePart].BoxMinMaxPoints;
            var transformation = Transformation;
            bounds.SetCorners(box.Min, box.Max);
            bounds.TransformBy(ref transformation);
        }
    }
}
