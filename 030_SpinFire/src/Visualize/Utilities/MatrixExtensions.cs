/*
 * Converts between HPS.MatrixKit and the LinearAlgebra matrix types. A MatrixKit is read through
 * ShowElements as 16 floats, and element 4*(r-1)+(c-1) is taken as Mrc; the From methods reverse
 * this by building the array row by row. The 3x3 types fit into the 4x4 layout by skipping its
 * third row and column. Reading ignores them, and writing fills them with zeros and a 1 at element
 * 10. The D types pass through float in both directions, so their values keep only float
 * precision.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Runtime.CompilerServices;

namespace SpinFire.Visualize.Utilities
{
    internal static class MatrixExtensions
    {

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Matrix3x3D ToMatrix3x3D(this HPS.MatrixKit matrix)
        {
            // An array shorter than 16 throws IndexOutOfRangeException. Elements 2, 6, 8 to 11 and
            // 14 are ignored here.
            matrix.ShowElements(out float[] elements);

            // The third 3x3 row and column come from the fourth 4x4 row and column: M31 and M32
            // from elements 12 and 13, M13 and M23 from 3 and 7, and M33 from 15.
            return new Matrix3x3D(m11: elements[0],
                                  m21: elements[4],
                                  m31: elements[12],

                                  m12: elements[1],
                                  m22: elements[5],
                                  m32: elements[13],

                                  m13: elements[3],
                                  m23: elements[7],
                                  m33: elements[15]);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.MatrixKit FromMatrix3x3D(this in Matrix3x3D matrix)
        {
            // Example: a matrix with M31 = 5, M32 = 7 and identity elsewhere gives elements 0, 5,
            // 10 and 15 equal to 1, and elements 12 and 13 equal to 5 and 7.
            return new HPS.MatrixKit(new float[16]
            {
                (float)matrix.M11, (float)matrix.M12, 0, (float)matrix.M13,
                (float)matrix.M21, (float)matrix.M22, 0, (float)matrix.M23,
                0,                 0,                 1, 0,
                (float)matrix.M31, (float)matrix.M32, 0, (float)matrix.M33,
            });
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Matrix3x3F ToMatrix3x3F(this HPS.MatrixKit matrix)
        {
            matrix.ShowElements(out float[] elements);

            // Uses the same element selection as ToMatrix3x3D.
            return new Matrix3x3F(m11: elements[0],
                                  m21: elements[4],
                                  m31: elements[12],

                                  m12: elements[1],
                                  m22: elements[5],
                                  m32: elements[13],

                                  m13: elements[3],
                                  m23: elements[7],
                                  m33: elements[15]);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.MatrixKit FromMatrix3x3F(this in Matrix3x3F matrix)
        {
            // Same layout as FromMatrix3x3D, but the values go in without a cast.
            return new HPS.MatrixKit(new float[16]
            {
                matrix.M11, matrix.M12, 0, matrix.M13,
                matrix.M21, matrix.M22, 0, matrix.M23,
                0,          0,          1, 0,
                matrix.M31, matrix.M32, 0, matrix.M33,
            });
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Matrix4x4D ToMatrix4x4D(this HPS.MatrixKit matrix)
        {
            matrix.ShowElements(out float[] elements);

            // Widening float to double is exact, so after FromMatrix4x4D this returns each value
            // rounded once to float.
            return new Matrix4x4D(m11: elements[0],
                                  m21: elements[4],
                                  m31: elements[8],
                                  m41: elements[12],

                                  m12: elements[1],
                                  m22: elements[5],
                                  m32: elements[9],
                                  m42: elements[13],

                                  m13: elements[2],
                                  m23: elements[6],
                                  m33: elements[10],
                                  m43: elements[14],

                                  m14: elements[3],
                                  m24: elements[7],
                                  m34: elements[11],
                                  m44: elements[15]);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.MatrixKit FromMatrix4x4D(this in Matrix4x4D matrix)
        {
            // Rows are written in the order M1x, M2x, M3x, M4x, matching the indices ToMatrix4x4D
            // reads, so the two undo each other apart from float rounding.
            return new HPS.MatrixKit(new float[16]
            {
                (float)matrix.M11, (float)matrix.M12, (float)matrix.M13, (float)matrix.M14,
                (float)matrix.M21, (float)matrix.M22, (float)matrix.M23, (float)matrix.M24,
                (float)matrix.M31, (float)matrix.M32, (float)matrix.M33, (float)matrix.M34,
                (float)matrix.M41, (float)matrix.M42, (float)matrix.M43, (float)matrix.M44,
            });
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Matrix4x4F ToMatrix4x4F(this HPS.MatrixKit matrix)
        {
            matrix.ShowElements(out float[] elements);

            return new Matrix4x4F(m11: elements[0],
                                  m21: elements[4],
                                  m31: elements[8],
                                  m41: elements[12],

                                  m12: elements[1],
                                  m22: elements[5],
                                  m32: elements[9],
                                  m42: elements[13],

                                  m13: elements[2],
                                  m23: elements[6],
                                  m33: elements[10],
                                  m43: elements[14],

                                  m14: elements[3],
                                  m24: elements[7],
                                  m34: elements[11],
                                  m44: elements[15]);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.MatrixKit FromMatrix4x4F(this in Matrix4x4F matrix)
        {
            return new HPS.MatrixKit(new float[16]
            {
                matrix.M11, matrix.M12, matrix.M13, matrix.M14,
                matrix.M21, matrix.M22, matrix.M23, matrix.M24,
                matrix.M31, matrix.M32, matrix.M33, matrix.M34,
                matrix.M41, matrix.M42, matrix.M43, matrix.M44,
            });
        }

    }
}
