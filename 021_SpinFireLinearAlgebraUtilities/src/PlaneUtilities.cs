using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.LinearAlgebra.Utilities;

/// <summary>Decides which points take part in a fit.</summary>
public interface IPointFilter
{
    bool Accepts(in Point3D point);
}

/// <summary>
/// Least-squares planes through point sets, from the principal axes of the points' spread.
/// </summary>
public static class PlaneUtilities
{
    /// <summary>Spread (standard deviation) below which an axis counts as flat.</summary>
    public const double DefaultAccuracy = 1e-9;

    /// <summary>
    /// Fits a plane to the points the filter accepts (all points without a filter). The axes are
    /// the principal directions scaled by the standard deviation of the points along them: axisX
    /// the widest spread, axisY the next, normal the thinnest (its length is the out-of-plane
    /// scatter). False when fewer than three points are accepted or they do not span a plane
    /// (second spread within <paramref name="accuracy"/>).
    /// </summary>
    public static bool GetFittingPlane(double accuracy, IList<Point3D> points, IPointFilter filter,
        out Point3D centerOfMass, out Vector3D normal, out Vector3D axisX, out Vector3D axisY)
    {
        var used = filter == null ? points.ToList() : points.Where(p => filter.Accepts(p)).ToList();
        centerOfMass = used.Count == 0 ? Point3D.Origin
            : new Point3D(used.Average(p => p.X), used.Average(p => p.Y), used.Average(p => p.Z));
        normal = axisX = axisY = Vector3D.Zero;
        if (used.Count < 3)
            return false;

        var covariance = Matrix<double>.Build.Dense(3, 3);
        foreach (var p in used)
        {
            var d = new[] { p.X - centerOfMass.X, p.Y - centerOfMass.Y, p.Z - centerOfMass.Z };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    covariance[i, j] += d[i] * d[j] / used.Count;
        }

        // Symmetric: eigenvalues ascending, so column 0 is the normal and column 2 the widest axis.
        var evd = covariance.Evd(Symmetricity.Symmetric);
        Vector3D Axis(int column) => new Vector3D(evd.EigenVectors[0, column], evd.EigenVectors[1, column], evd.EigenVectors[2, column])
                                     * Math.Sqrt(Math.Max(0.0, evd.EigenValues[column].Real));
        normal = Axis(0);
        axisY = Axis(1);
        axisX = Axis(2);
        return axisY.Length() > accuracy;
    }

    /// <summary>
    /// The least-squares plane of the points, and whether it is flat: every point within
    /// <paramref name="tolerance"/> of it.
    /// </summary>
    public static bool TryGetFittingPlane(this IList<Point3D> points, out Plane plane, double tolerance)
    {
        plane = default;
        if (!GetFittingPlane(DefaultAccuracy, points, null, out Point3D center, out Vector3D normal, out Vector3D axisX, out Vector3D axisY))
            return false;
        // A perfectly flat set has no scatter, so the direction then comes from the in-plane axes.
        var direction = normal.Length() > 0.0 ? normal : axisX.Cross(axisY);
        plane = Plane.FromDirectionPoint(direction, center);
        var fitted = plane;
        return points.All(p => Math.Abs(fitted.DistanceTo(p)) <= tolerance);
    }
}

/// <summary>
/// The convex hull of a flat boundary, in the boundary's own plane.
/// </summary>
public sealed class ConvexHull
{
    private readonly Point3D origin;
    private readonly Vector3D u;
    private readonly Vector3D v;
    private readonly Point2D[] hull;

    public ConvexHull(Point3D[] boundary)
    {
        PlaneUtilities.GetFittingPlane(PlaneUtilities.DefaultAccuracy, boundary, null, out origin, out _, out Vector3D axisX, out Vector3D axisY);
        u = axisX.Length() > 0.0 ? axisX.Normalize() : Vector3D.UnitX;
        v = axisY.Length() > 0.0 ? axisY.Normalize() : u.Cross(Vector3D.UnitZ).Length() > 0.5 ? u.Cross(Vector3D.UnitZ).Normalize() : u.Cross(Vector3D.UnitY).Normalize();
        hull = MonotoneChain(boundary.Select(ToPlane).ToList());
    }

    /// <summary>True when the point, dropped onto the hull's plane, lies inside the hull or on its border.</summary>
    public bool Contains(in Point3D point)
    {
        if (hull.Length < 3)
            return false;
        var p = ToPlane(point);
        for (int i = 0; i < hull.Length; i++)
        {
            var a = hull[i];
            var b = hull[(i + 1) % hull.Length];
            if ((b - a).Cross(p - a) < -1e-12)
                return false;
        }

        return true;
    }

    private Point2D ToPlane(Point3D point)
    {
        var d = point - origin;
        return new Point2D(d.Dot(u), d.Dot(v));
    }

    /// <summary>Andrew's monotone chain, counter-clockwise, without collinear points.</summary>
    private static Point2D[] MonotoneChain(List<Point2D> points)
    {
        var sorted = points.OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
        if (sorted.Count < 3)
            return sorted.ToArray();
        var result = new List<Point2D>();
        for (int pass = 0; pass < 2; pass++)
        {
            int start = result.Count;
            foreach (var p in sorted)
            {
                while (result.Count >= start + 2 && (result[result.Count - 1] - result[result.Count - 2]).Cross(p - result[result.Count - 2]) <= 0.0)
                    result.RemoveAt(result.Count - 1);
                result.Add(p);
            }

            result.RemoveAt(result.Count - 1);
            sorted.Reverse();
        }

        return result.ToArray();
    }
}

/// <summary>Keeps the points that lie inside a convex hull.</summary>
public sealed class ConvexBoundaryPointFilter : IPointFilter
{
    private readonly ConvexHull hull;

    public ConvexBoundaryPointFilter(ConvexHull hull)
    {
        this.hull = hull;
    }

    public bool Accepts(in Point3D point) => hull.Contains(point);
}
