using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using Plane = SpinFire.LinearAlgebra.Primitives.Plane;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    public partial class TwoSurfacesAngleOperator
    {
        /// <summary>
        /// The three points of the angle between two planes: the vertex on their line of intersection,
        /// level with the middle of the two boundaries, and on each plane the boundary's centre moved
        /// square to that line. False for parallel planes or a boundary centred on the line.
        /// </summary>
        private static bool GetPointsForTwoSurfacesModel(in Plane firstPlane, in Plane secondPlane, Point3D[] firstBoundary, Point3D[] secondBoundary,
            out Point3D pointOnFirstSurface, out Point3D pointOnSecondSurface, out Point3D support)
        {
            pointOnFirstSurface = pointOnSecondSurface = support = default;
            Vector3D direction = firstPlane.Normal.Cross(secondPlane.Normal);
            double lengthSquared = direction.LengthSquared();
            if (lengthSquared < MinAngle * MinAngle)
                return false;

            // A point on both planes (n·x + D = 0), then the middle of the boundaries dropped onto the line.
            Vector3D onLine = (-firstPlane.D * secondPlane.Normal.Cross(direction) - secondPlane.D * direction.Cross(firstPlane.Normal)) / lengthSquared;
            Vector3D unit = direction / System.Math.Sqrt(lengthSquared);
            Point3D firstCenter = firstPlane.Project(Centroid(firstBoundary));
            Point3D secondCenter = secondPlane.Project(Centroid(secondBoundary));
            Vector3D middle = ((Vector3D)firstCenter + (Vector3D)secondCenter) / 2 - onLine;
            support = (Point3D)(onLine + unit * middle.Dot(unit));

            Vector3D toFirst = firstCenter - support;
            Vector3D toSecond = secondCenter - support;
            toFirst -= unit * toFirst.Dot(unit);
            toSecond -= unit * toSecond.Dot(unit);
            if (toFirst.LengthSquared() < MinAngleVariance || toSecond.LengthSquared() < MinAngleVariance)
                return false;

            pointOnFirstSurface = support + toFirst;
            pointOnSecondSurface = support + toSecond;
            return true;
        }

        /// <summary>
        /// The angle between a flat surface and one that is not: the other surface is taken as the plane
        /// fitted to its inner points inside its boundary's convex hull. <paramref name="flatIsSecond"/>
        /// keeps the pick order of the points.
        /// </summary>
        private bool CreateModelForInnerUnflatSelected(in (Point3D[] Boundary, Point3D[] InnerPoints) flatSurface, in Plane flatPlane,
            in (Point3D[] Boundary, Point3D[] InnerPoints) unflatSurface, Component unflatComponent, in Point3D initialPoint, bool flatIsSecond,
            out TwoSurfacesAngleModel model)
        {
            model = null;
            if (unflatSurface.Boundary.Length < 3 || !PlaneUtilities.GetFittingPlane(PlaneUtilities.DefaultAccuracy, unflatSurface.InnerPoints,
                    new ConvexBoundaryPointFilter(new ConvexHull(unflatSurface.Boundary)), out Point3D center, out Vector3D normal, out _, out _))
                return false;

            Plane unflatPlane = Plane.FromDirectionPoint(normal.Normalize(), center);
            bool found = flatIsSecond
                ? GetPointsForTwoSurfacesModel(unflatPlane, flatPlane, unflatSurface.Boundary, flatSurface.Boundary, out Point3D first, out Point3D second, out Point3D support)
                : GetPointsForTwoSurfacesModel(flatPlane, unflatPlane, flatSurface.Boundary, unflatSurface.Boundary, out first, out second, out support);
            if (found)
                model = TwoSurfacesAngleModel.Create(InteractiveCanvas.Graphics3DModel, first, support, second, initialPoint, CalculationType.SignedAngle);
            return found;
        }

        private static Point3D Centroid(Point3D[] points)
        {
            Vector3D sum = Vector3D.Zero;
            foreach (Point3D point in points)
                sum += (Vector3D)point;
            return (Point3D)(sum / points.Length);
        }
    }
}
