/*
 * Converts the LinearAlgebra 2D and 3D vector types, D and F, to and from HPS.Vector, in the same
 * way as PointExtensions. 2D vectors get z = 0 going to HPS and lose z coming back, and the
 * components of the D types are cast to float.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Runtime.CompilerServices;

namespace SpinFire.Visualize.Utilities
{
    internal static class VectorExtensions
    {

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Vector ToHpsVector2D(this in Vector2D vector)
        {
            // A 2D vector (3, 4) becomes (3, 4, 0) and keeps its length of 5, since z adds
            // nothing.
            return new HPS.Vector((float)vector.X, (float)vector.Y, 0.0f);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector2D ToVector2D(this HPS.Vector vector)
        {
            // Z is discarded, so HPS (3, 4, 12), of length 13, comes back as (3, 4), of length 5.
            return new Vector2D(x: vector.x, y: vector.y);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Vector ToHpsVector2F(this in Vector2F vector)
        {
            return new HPS.Vector(vector.X, vector.Y, 0.0f);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector2F ToVector2F(this HPS.Vector vector)
        {
            return new Vector2F(x: vector.x, y: vector.y);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Vector ToHpsVector3D(this in Vector3D vector)
        {
            // Casting to float may round each component, so a round trip through ToVector3D can
            // differ slightly from the input.
            return new HPS.Vector((float)vector.X, (float)vector.Y, (float)vector.Z);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector3D ToVector3D(this HPS.Vector vector)
        {
            return new Vector3D(x: vector.x, y: vector.y, z: vector.z);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Vector ToHpsVector3F(this in Vector3F vector)
        {
            return new HPS.Vector(vector.X, vector.Y, vector.Z);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Vector3F ToVector3F(this HPS.Vector vector)
        {
            return new Vector3F(x: vector.x, y: vector.y, z: vector.z);
        }
    }
}
