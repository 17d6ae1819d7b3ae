using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Primitives
{
    /// <summary>
    /// Encapsulates 4x4 matrix data
    /// Represents "Matrix".
    /// </summary>
    [XmlType("Matrix")]
    public sealed class MatrixData
    {
        /// <summary>
        /// 16 element array containing matrix coordinates in column order
        /// </summary>
        [XmlAttribute("Elements")]
        public double[] Elements { get; set; }

        /// <summary>
        /// Cast Matrix4x4D to MatrixData
        /// </summary>
        public static implicit operator MatrixData(Matrix4x4D matrix)
        {
            // The elements are written column by column: the first four values are column 1 (M11,
            // M21, M31, M41), then column 2, and so on.
            return new MatrixData
            {
                Elements = new[]
               {
                    matrix.M11,matrix.M21,matrix.M31,matrix.M41,
                    matrix.M12,matrix.M22,matrix.M32,matrix.M42,
                    matrix.M13,matrix.M23,matrix.M33,matrix.M43,
                    matrix.M14,matrix.M24,matrix.M34,matrix.M44
                }
            };
        }

        /// <summary>
        /// Cast MatrixData to Matrix4x4D
        /// </summary>
        public static implicit operator Matrix4x4D(MatrixData matrixData)
        {
            // Elements must hold at least 16 values and must not be null, or indexing throws.
            var e = matrixData.Elements;
            // This is the transpose of the write order, so writing and then reading gives back the
            // same matrix: e[1] is M21 and comes back as the first value of the second row.
            return new Matrix4x4D(new[]
           {
                e[00],e[04],e[08],e[12],
                e[01],e[05],e[09],e[13],
                e[02],e[06],e[10],e[14],
                e[03],e[07],e[11],e[15]
            });
        }
    }
}
