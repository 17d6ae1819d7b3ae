using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Visualize.Utilities
{
    /// <summary>
    /// The extension forms of the Visualize conversions (PointConversions, VectorConversions) that the graphics
    /// models call on points and vectors: 3D points and vectors to and from the renderer's single-precision ones.
    /// </summary>
    public static partial class HpsConversionExtensions
    {
        public static HPS.Point ToHpsPoint(this Point3D point) => PointConversions.ToHpsPoint(ref point);

        public static HPS.Point[] ToHpsPoints(this IList<Point3D> points) => PointConversions.ToHpsPoints(points);

        public static Point3D ToPoint3D(this HPS.Point point) => PointConversions.ToPoint3D(point);

        public static Point2D ToPoint2D(this HPS.Point point) => new Point2D(point.x, point.y);

        public static Point3D[] ToPoint3Ds(this IList<HPS.Point> points) => PointConversions.ToPoint3DList(points).ToArray();

        public static Vector3D ToVector3D(this HPS.Vector vector) => VectorConversions.ToVector3D(vector);

        public static HPS.Vector ToHpsVector(this Vector3D vector) => new HPS.Vector((float)vector.X, (float)vector.Y, (float)vector.Z);
    }
}
