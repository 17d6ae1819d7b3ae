/*
 * Treats an array of 3D points as a closed planar polygon and derives its normal, fitted plane,
 * center and area. ComputeNormal uses Newell's edge sums, and ComputePlane places the plane at the
 * points' mean signed distance along that normal. ProjectToPolygon2D and ComputeCentroid project
 * onto that plane so that Polygon2D can do the 2D work. Triangulate returns Polygon2D's index
 * list, and because projection keeps point order, the indices refer to this polygon's points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SpinFire.LinearAlgebra.Primitives;

internal class Polygon3D : ReadOnlyArray<Point3D>, IPointProvider<Point3D>, IFormattable, INormalProvider<Vector3D>, IArea
{
    public static Polygon3D FromEnumerable(IEnumerable<Point3D> points)
    {
        return new Polygon3D(System.Linq.Enumerable.ToArray<Point3D>(points));
    }

    /// <summary>
    /// Only non-empty input that passes Convexity.IsConvex at tolerance 1e-05 is accepted.
    /// </summary>
    public static bool TryCreate(IEnumerable<Point3D> points, out Polygon3D polygon)
    {
        var array = System.Linq.Enumerable.ToArray<Point3D>(points);
        if (array.Length != 0 && Convexity.IsConvex(array, 1e-05))
        {
            polygon = new Polygon3D(array);
            return true;
        }

        polygon = null;
        return false;
    }

    /// <summary>
    /// Same as TryCreate, but the caller supplies the convexity tolerance.
    /// </summary>
    public static bool TryCreateWithTolerance(IEnumerable<Point3D> points, double tolerance, out Polygon3D polygon)
    {
        var array = System.Linq.Enumerable.ToArray<Point3D>(points);
        if (array.Length != 0 && Convexity.IsConvex(array, tolerance))
        {
            polygon = new Polygon3D(array);
            return true;
        }

        polygon = null;
        return false;
    }

    /// <summary>
    /// Newell's method: each component sums products of coordinate differences and coordinate sums
    /// around the closed loop, giving twice the projected area on each axis plane. The square
    /// (0,0,0), (1,0,0), (1,1,0), (0,1,0) gives (0, 0, 2), which normalizes to (0, 0, 1). At least
    /// one point is needed, because the last point is read.
    /// </summary>
    public static Vector3D ComputeNormal(IList<Point3D> points)
    {
        double sumX = 0.0;
        double sumY = 0.0;
        double sumZ = 0.0;
        for (int index = 1; index < points.Count; ++index)
        {
            Point3D previous = points[index - 1];
            Point3D current = points[index];
            sumX += (previous.Y - current.Y) * (previous.Z + current.Z);
            sumY += (previous.Z - current.Z) * (previous.X + current.X);
            sumZ += (previous.X - current.X) * (previous.Y + current.Y);
        }

        Point3D last = points[points.Count - 1];
        Point3D first = points[0];
        double x = sumX + (last.Y - first.Y) * (last.Z + first.Z);
        double y = sumY + (last.Z - first.Z) * (last.X + first.X);
        double z = sumZ + (last.X - first.X) * (last.Y + first.Y);
        // The sum is exactly zero for collinear or coincident points, so the normal then comes
        // from the plane returned by Convexity.FitHalfspace.
        if (x == 0.0 && y == 0.0 && z == 0.0)
        {
            Convexity.FitHalfspace(points, out var plane, 1e-05);
            return plane.ComputeNormal();
        }

        return new Vector3D(x, y, z).Normalize();
    }

    /// <summary>
    /// Offset is minus the mean of normal·p, so the plane passes through the points' average
    /// position along the normal. For planar input each term is equal, and the plane contains the
    /// points up to rounding.
    /// </summary>
    public static PlaneEquation ComputePlane(IList<Point3D> points)
    {
        var projector = new Polygon3D.NormalProjector();
        projector.normal = Polygon3D.ComputeNormal(points);
        double sum = System.Linq.Enumerable.Sum<Point3D>(points, new Func<Point3D, double>(projector.DotWithNormal));
        return PlaneEquation.Create(projector.normal.X, projector.normal.Y, projector.normal.Z, -sum / points.Count);
    }

    public static Point3D ComputeCentroid(IList<Point3D> points)
    {
        switch (points.Count)
        {
            // An empty list gives a NaN point rather than throwing.
            case 0:
                return new Point3D(double.NaN, double.NaN, double.NaN);
            case 1:
                return points[0];
            case 2:
                Point3D first = points[0];
                Point3D second = points[1];
                return Point3D.Midpoint(ref first, ref second);
            // Three or more points are projected onto the fitted plane, the center is found in 2D,
            // and the result is lifted back with LiftPoint.
            default:
                PlaneEquation plane = ComputePlane(points);
                // Projection drops the normal component, and LiftPoint puts it back as -Offset
                // along the normal, so the center lies on the fitted plane.
                Point2D point2D = Polygon2D.ComputeCentroid(System.Linq.Enumerable.ToArray<Point2D>(plane.ProjectPoints(points)));
                return plane.LiftPoint(in point2D);
        }
    }

    /// <summary>
    /// ComputeNormal returns a normalized vector except in the Convexity.FitHalfspace fallback. With a unit
    /// normal, the basis is orthonormal and the projection keeps areas.
    /// </summary>
    public Polygon2D ProjectToPolygon2D(out PlaneEquation plane)
    {
        plane = ComputePlane(items);
        return Polygon2D.FromEnumerable(plane.ProjectPoints(items));
    }

    /// <summary>Area from Newell's sum: half the length of the summed edge cross products.</summary>
    public double Area()
    {
        // For a planar loop, summing cross products of position vectors gives a result that does
        // not depend on where the origin is; an empty polygon gives 0.
        Vector3D sum = Vector3D.Zero;
        for (int i = 0; i < items.Length; i++)
            sum += ((Vector3D)items[i]).Cross((Vector3D)items[(i + 1) % items.Length]);
        return 0.5 * sum.Length();
    }

    public Point3D ComputeCenter()
    {
        return ComputeCentroid(items);
    }

    public Vector3D ComputeNormal()
    {
        return ComputeNormal(items);
    }

    /// <summary>
    /// The plane is discarded, and only the index list is returned.
    /// </summary>
    public int[] Triangulate()
    {
        return ProjectToPolygon2D(out PlaneEquation _).Triangulate();
    }

    public override string ToString()
    {
        return ToString("G", CultureInfo.InvariantCulture);
    }

    public string FormatWith(string format)
    {
        return ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Writes the points as [p0, p1, ...] with the provider's group separator and a space between
    /// them; at least one point is needed, because the last one is written outside the loop.
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider)
    {
        var stringBuilder = new System.Text.StringBuilder();
        var numberGroupSeparator = NumberFormatInfo.GetInstance(formatProvider).NumberGroupSeparator;
        stringBuilder.Append('[');
        for (var index = 0; index < items.Length - 1; ++index)
            stringBuilder.Append(((IFormattable) items[index]).ToString(format, formatProvider)).Append(numberGroupSeparator).Append(' ');
        stringBuilder.Append(((IFormattable) items[items.Length - 1]).ToString(format, formatProvider)).Append(']');
        return stringBuilder.ToString();
    }

    private Polygon3D(Point3D[] points)
        : base(points)
    {
    }

    /// <summary>
    /// Carries the normal into the Sum delegate in ComputePlane.
    /// </summary>
    private sealed class NormalProjector
    {
        public Vector3D normal;

        internal double DotWithNormal(Point3D point)
        {
            ref var normalRef = ref this.normal;
            Vector3D vector = new Vector3D(in point);
            return normalRef.Dot(ref vector);
        }
    }
}
