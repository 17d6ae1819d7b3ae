using System.Collections.Generic;
using System.Linq;
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Packing3D
{
    /// <summary>
    /// The convex hull of a part in one packing orientation: its corner points and its faces as a
    /// facelist (each face its corner count followed by the corner indices).
    /// </summary>
    public class ConvexHull3D
    {
        public ConvexHull3D(Point3D[] points, int[] facePlaneIndices)
        {
            Points = points;
            FacePlaneIndices = facePlaneIndices;
        }

        public Point3D[] Points { get; }

        public int[] FacePlaneIndices { get; }

        public ConvexHull3D Translated(Vector3D offset) => new ConvexHull3D(Points.Select(point => point + offset).ToArray(), FacePlaneIndices);

        public HPS.ShellKit ToShellKit() => new HPS.ShellKit().SetPoints(Points.ToHpsPoints()).SetFacelist(FacePlaneIndices);
    }

    public static class ConvexHull3D_Extensions
    {
        public static void ComputeAxisAlignedBounds(IList<Point3D> points, out Bounds3D bounds)
        {
            var box = new Box3D(points);
            bounds = new Bounds3D { Minimum = box.Min, Maximum = box.Max };
        }
    }
}
