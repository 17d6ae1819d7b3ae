using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Visualize.Utilities
{
    /// <summary>
    /// Public entry points for other assemblies over the internal point extensions: 2D points get
    /// z = 0, and a 2D read drops z.
    /// </summary>
    public static class PointConversions
    {
        public static HPS.Point ToHpsPoint(in Point2F point) => point.ToHpsPoint2F();
        public static HPS.Point ToHpsPoint(ref Point3D point) => point.ToHpsPoint3D();
        public static HPS.Point[] ToHpsPoints(IList<Point2F> points) => points.ToHpsPoints2F();
        public static HPS.Point[] ToHpsPoints(IList<Point3D> points) => points.ToHpsPoints3D();
        public static HPS.Point[] ToHpsPoints3D(IList<Point3F> points) => points.ToHpsPoints3F();
        public static Point3D ToPoint3D(HPS.Point point) => point.ToPoint3D();
        public static Point2F[] ToPoint2FArray(IList<HPS.Point> points) => points.ToPoints2F();
        public static List<Point3D> ToPoint3DList(IList<HPS.Point> points) => points.ToPoints3D().ToList();
        public static Point3D[] ToBoundingBox(IList<HPS.Point> points) => points.ToPoints3D();
    }

    public static class VectorConversions
    {
        public static Vector3D ToVector3D(HPS.Vector vector) => vector.ToVector3D();
    }

    public static class ColorConversions
    {
        public static HPS.RGBAColor ToRgbaColor(System.Drawing.Color color) => color.DrawingToRgba();
        public static System.Windows.Media.Color ToMediaColor(HPS.RGBAColor color) => color.RgbaToMedia();
        public static System.Drawing.Color ToDrawingColor(HPS.RGBAColor color) => color.RgbaToDrawing();
    }

    /// <summary>
    /// A 3x3 matrix is a 2D affine transform: it maps into the x/y rows and columns of the 4x4 kit,
    /// leaving z alone.
    /// </summary>
    public static class MatrixConversions
    {
        public static HPS.MatrixKit ToMatrixKit(in Matrix3x3F matrix) => matrix.FromMatrix3x3F();
        public static HPS.MatrixKit ToMatrixKit(in Matrix4x4D matrix) => matrix.FromMatrix4x4D();
        public static Matrix4x4D ToMatrix4x4D(HPS.MatrixKit matrix) => matrix.ToMatrix4x4D();
        public static Matrix4x4F ToMatrix4x4F(HPS.MatrixKit matrix) => matrix.ToMatrix4x4F();
    }
}
