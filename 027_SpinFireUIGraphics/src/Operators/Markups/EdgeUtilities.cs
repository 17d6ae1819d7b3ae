using System;
using System.Linq;
using HPS;
using SpinFire.Visualize.Utilities;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    /// <summary>Circle tests and nearest points on picked edges, for the arc-center markups.</summary>
    public static class EdgeUtilities
    {
        /// <summary>
        /// Takes the edge points as a circle around <paramref name="center"/>: the radius is their mean
        /// distance from it, and the result says whether every point lies within 0.1 % of that radius.
        /// </summary>
        public static bool HasCircleEquation(in Point3D center, Point[] edge, out double radius, out Point3D[] circlePoints)
        {
            Point3D c = center;
            circlePoints = edge.ToPoint3Ds();
            radius = circlePoints.Length == 0 ? 0 : circlePoints.Average(p => p.DistanceTo(c));
            double r = radius;
            return circlePoints.Length > 0 && circlePoints.All(p => Math.Abs(p.DistanceTo(c) - r) <= r * 1e-3);
        }

        /// <summary>The circle point nearest <paramref name="point"/>.</summary>
        public static Point3D NearestPointOnCircle(Point3D[] circlePoints, in Point3D point)
        {
            Point3D p = point;
            return circlePoints.OrderBy(q => q.DistanceTo(p)).First();
        }
    }

    /// <summary>Puts picked data into the space of the picked item.</summary>
    public static class SelectEdgeUtilities
    {
        /// <summary>Maps <paramref name="point"/> through <paramref name="matrix"/> into <paramref name="transformedPoint"/>.</summary>
        public static void ConvertSelectionDataByMatrix(ref Point3D point, MatrixKit matrix, ref Point3D transformedPoint)
        {
            transformedPoint = matrix.Transform(point.ToHpsPoint()).ToPoint3D();
        }
    }

    public static class SelectionMatrixUtilities
    {
        /// <summary>
        /// The matrix that places the shell: the net modelling matrix of the pick's key path, which
        /// already holds the shell's own; identity when nothing was picked.
        /// </summary>
        public static MatrixKit GetShellMatrix(ShellKey shellKey, MatrixKit selectionItemMatrix) =>
            selectionItemMatrix ?? MatrixKit.GetDefault();
    }
}

namespace SpinFire.UI.Graphics.Operators.Markups
{
    /// <summary>Tells edge shapes apart from their points.</summary>
    public static class EdgeTypeIs
    {
        /// <summary>True when every point lies on the line from the first point to the last (within 1e-6).</summary>
        public static bool IsStraight(Point3D[] points)
        {
            if (points.Length < 2)
                return false;
            Vector3D direction = (points[points.Length - 1] - points[0]).Normalize();
            return points.All(p => (p - points[0]).Cross(direction).Length() < 1e-6);
        }
    }
}
