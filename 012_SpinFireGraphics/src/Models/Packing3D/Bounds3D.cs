using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Packing3D
{
    /// <summary>
    /// Lowest and highest corner of an axis-aligned box around a set of points.
    /// </summary>
    public struct Bounds3D
    {
        public Point3D Minimum;
        public Point3D Maximum;
    }
}
