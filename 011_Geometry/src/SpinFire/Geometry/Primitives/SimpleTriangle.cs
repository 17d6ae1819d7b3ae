using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Runtime.CompilerServices;

namespace SpinFire.Geometry.Primitives
{
    /// <summary>
    /// Lightweight triangle made of three plain vectors.
    /// </summary>
    public struct SimpleTriangle
    {
        /// <summary>
        /// The first vertex.
        /// </summary>
        public SimpleVector3 V0;

        /// <summary>
        /// The second vertex.
        /// </summary>
        public SimpleVector3 V1;

        /// <summary>
        /// The third vertex.
        /// </summary>
        public SimpleVector3 V2;

        /// <summary>
        /// Sets the three vertices.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Set(in SimpleVector3 v0, in SimpleVector3 v1, in SimpleVector3 v2)
        {
            V0 = v0;
            V1 = v1;
            V2 = v2;
        }

        /// <summary>
        /// Sets all three vertices to the same vector.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Set(in SimpleVector3 v)
        {
            V0 = v;
            V1 = v;
            V2 = v;
        }

        /// <summary>
        /// Sets the three vertices from points.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Set(in Point3D point0, in Point3D point1, in Point3D point2)
        {
            // Components are copied field by field, so no SimpleVector3 is built from each
            // Point3D.
            V0.Set(point0.X, point0.Y, point0.Z);
            V1.Set(point1.X, point1.Y, point1.Z);
            V2.Set(point2.X, point2.Y, point2.Z);
        }

        /// <summary>
        /// Copies the three vertices into the given span.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public readonly void GetVertices(ref Span<SimpleVector3> vertices)
        {
            // The span must hold at least 3 elements, or the indexer throws.
            vertices[0] = V0;
            vertices[1] = V1;
            vertices[2] = V2;
        }

        /// <summary>
        /// Initializes a triangle with all vertices at the given vector.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SimpleTriangle(in SimpleVector3 v)
        {
            V0 = v;
            V1 = v;
            V2 = v;
        }

        /// <summary>
        /// Triangle with all vertices at the origin.
        /// </summary>
        public static SimpleTriangle Zero = new SimpleTriangle(in SimpleVector3.Zero);
    }
}
