using System;
using System.Linq;
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>The centre of a picked arc, with the tolerance around it that still counts as the centre.</summary>
    public struct ToleranceSphere
    {
        public SimpleSphere Sphere;
    }

    /// <summary>The axis of a picked arc: through its centre along the normal of its plane, with its radius.</summary>
    public struct ToleranceCylinder
    {
        public Point Center;
        public Vector Axis;
        public float Radius;
    }

    public static class ToleranceUtilities
    {
        public static Point GetToleranceCenter(ref SimpleSphere sphere) => sphere.center;
    }

    public static partial class OperatorUtilities
    {
        /// <summary>Relative distance from the fitted circle that an edge point may keep.</summary>
        private const double ArcRelativeTolerance = 1e-3;

        /// <summary>
        /// Picks an edge at the window point and, when its points lie on one circle, hands out that
        /// circle's centre (sphere) and axis (cylinder). The edit point is the picked point on the edge.
        /// </summary>
        public static bool ArcSelectPoint(GraphicsView graphicsView, GraphicsModel graphicsModel, Point windowPoint, out SelectionItem selectionItem,
            out Component component, out Key key, out ToleranceCylinder? toleranceCylinder, out ToleranceSphere? toleranceSphere, out Point[] points,
            out Point editPoint, out CalculationType? calculationType)
        {
            toleranceCylinder = null;
            toleranceSphere = null;
            calculationType = null;
            if (!SelectEdge(graphicsModel, graphicsView, windowPoint, out selectionItem, out component, out key, out editPoint, out points) ||
                points == null || points.Length < 3)
                return false;

            var edge = points.ToPoint3Ds().ToArray();
            int count = edge.Length;
            if (!MathUtilities.CreateCircleByThreePoints(edge[0], edge[count / 3], edge[2 * count / 3], out CircleParameters circle))
                return false;
            double tolerance = circle.Radius * ArcRelativeTolerance;
            if (edge.Any(p => Math.Abs(p.DistanceTo(circle.Center) - circle.Radius) > tolerance || Math.Abs((p - circle.Center).Dot(circle.Normal)) > tolerance))
                return false;

            var center = circle.Center.ToHpsPoint();
            toleranceSphere = new ToleranceSphere { Sphere = new SimpleSphere(center, (float)tolerance) };
            toleranceCylinder = new ToleranceCylinder { Center = center, Axis = circle.Normal.ToHpsVector(), Radius = (float)circle.Radius };
            calculationType = CalculationType.Tessellation;
            return true;
        }
    }
}
