using System;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Utilities
{
    public partial class BoundingBox
    {
        /// <summary>The box around both boxes.</summary>
        public BoundingBox Merge(BoundingBox other)
        {
            return new BoundingBox(
                new Point3D(Math.Min(Min.X, other.Min.X), Math.Min(Min.Y, other.Min.Y), Math.Min(Min.Z, other.Min.Z)),
                new Point3D(Math.Max(Max.X, other.Max.X), Math.Max(Max.Y, other.Max.Y), Math.Max(Max.Z, other.Max.Z)));
        }
    }
}
