/*
 * Converts the LinearAlgebra 2D and 3D point types, D and F, to and from HPS.Point, both one at a
 * time and as arrays. HPS.Point always carries three coordinates. 2D points are written with z = 0
 * and read back by discarding z, and the coordinates of the D types are cast to float on the way
 * in. The list methods allocate an array of the list's Count and convert each element by index
 * with the single-point methods.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SpinFire.Visualize.Utilities
{
    internal static class PointExtensions
    {

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Point ToHpsPoint2D(this in Point2D point)
        {
            // Z is fixed at 0, so the point lies in the z = 0 plane, and the cast to float may
            // round x and y.
            return new HPS.Point((float)point.X, (float)point.Y, 0.0f);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point2D ToPoint2D(this HPS.Point point)
        {
            // Z is ignored, so HPS (1, 2, 3) becomes (1, 2), and converting that back gives (1, 2,
            // 0).
            return new Point2D(x: point.x,
                               y: point.y);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Point ToHpsPoint2F(this in Point2F point)
        {
            return new HPS.Point(point.X, point.Y, 0.0f);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point2F ToPoint2F(this HPS.Point point)
        {
            return new Point2F(x: point.x,
                               y: point.y);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Point ToHpsPoint3D(this in Point3D point)
        {
            // Each coordinate is cast to float and may be rounded, so ToPoint3D on the result
            // returns the rounded values.
            return new HPS.Point((float)point.X, (float)point.Y, (float)point.Z);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point3D ToPoint3D(this HPS.Point point)
        {
            return new Point3D(x: point.x,
                               y: point.y,
                               z: point.z);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Point ToHpsPoint3F(this in Point3F point)
        {
            return new HPS.Point(point.X, point.Y, point.Z);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point3F ToPoint3F(this HPS.Point point)
        {
            return new Point3F(x: point.x,
                               y: point.y,
                               z: point.z);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Point[] ToHpsPoints2D(this IList<Point2D> points)
        {
            // Count is read once and fixes the output length. An empty list gives an empty array,
            // and a null list throws NullReferenceException here.
            int numberOfPoints = points.Count;

            var hpsPoints = new HPS.Point[numberOfPoints];

            for (int i = 0; i < numberOfPoints; i++)
            {
                // Indexing through IList keeps the input order, so hpsPoints[i] always corresponds
                // to points[i].
                hpsPoints[i] = points[i].ToHpsPoint2D();
            }

            return hpsPoints;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point2D[] ToPoints2D(this IList<HPS.Point> points)
        {
            int numberOfPoints = points.Count;

            var point2ds = new Point2D[numberOfPoints];

            for (int i = 0; i < numberOfPoints; i++)
            {
                // Each HPS point's z is dropped, as in ToPoint2D, so a list of n points yields n
                // 2D points.
                point2ds[i] = points[i].ToPoint2D();
            }

            return point2ds;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Point[] ToHpsPoints2F(this IList<Point2F> points)
        {
            int numberOfPoints = points.Count;

            var hpsPoints = new HPS.Point[numberOfPoints];

            for (int i = 0; i < numberOfPoints; i++)
            {
                hpsPoints[i] = points[i].ToHpsPoint2F();
            }

            return hpsPoints;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point2F[] ToPoints2F(this IList<HPS.Point> points)
        {
            int numberOfPoints = points.Count;

            var point2ds = new Point2F[numberOfPoints];

            for (int i = 0; i < numberOfPoints; i++)
            {
                // Z is dropped here too, through ToPoint2F.
                point2ds[i] = points[i].ToPoint2F();
            }

            return point2ds;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Point[] ToHpsPoints3D(this IList<Point3D> points)
        {
            int numberOfPoints = points.Count;

            var hpsPoints = new HPS.Point[numberOfPoints];

            for (int i = 0; i < numberOfPoints; i++)
            {
                // Each element goes through ToHpsPoint3D's float cast, so n points yield an
                // n-element array of possibly rounded coordinates.
                hpsPoints[i] = points[i].ToHpsPoint3D();
            }

            return hpsPoints;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point3D[] ToPoints3D(this IList<HPS.Point> points)
        {
            int numberOfPoints = points.Count;

            var triples = new Point3D[numberOfPoints];

            for (int i = 0; i < numberOfPoints; i++)
            {
                triples[i] = points[i].ToPoint3D();
            }

            return triples;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.Point[] ToHpsPoints3F(this IList<Point3F> points)
        {
            int numberOfPoints = points.Count;

            var hpsPoints = new HPS.Point[numberOfPoints];

            for (int i = 0; i < numberOfPoints; i++)
            {
                // No explicit cast is applied here, unlike ToHpsPoints3D.
                hpsPoints[i] = points[i].ToHpsPoint3F();
            }

            return hpsPoints;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point3F[] ToPoints3F(this IList<HPS.Point> points)
        {
            int numberOfPoints = points.Count;

            var triples = new Point3F[numberOfPoints];

            for (int i = 0; i < numberOfPoints; i++)
            {
                triples[i] = points[i].ToPoint3F();
            }

            return triples;
        }

    }
}
