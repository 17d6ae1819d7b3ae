using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// Plane fitting and convexity tests on point sets, within a distance tolerance.
/// </summary>
internal static class Convexity
{
    /// <summary>
    /// The least-squares plane through the points: through their centroid, with the unit normal
    /// along the direction of least spread. True when every point lies within the tolerance of it.
    /// </summary>
    public static bool FitHalfspace(IList<Point3D> points, out PlaneEquation plane, double tolerance)
    {
        double cx = points.Average(p => p.X), cy = points.Average(p => p.Y), cz = points.Average(p => p.Z);
        var covariance = Matrix<double>.Build.Dense(3, 3);
        foreach (var p in points)
        {
            double[] d = { p.X - cx, p.Y - cy, p.Z - cz };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    covariance[i, j] += d[i] * d[j];
        }

        // Eigenvalues of a symmetric matrix come in ascending order: the first vector is the normal.
        var normal = covariance.Evd(Symmetricity.Symmetric).EigenVectors.Column(0);
        plane = new PlaneEquation(new Vector3D(normal[0], normal[1], normal[2]), new Point3D(cx, cy, cz));
        var fitted = plane;
        return points.All(p => fitted.DistanceTo(p) <= tolerance);
    }

    /// <summary>
    /// True for points that lie in one plane (within the tolerance) and, taken in order as a
    /// closed polygon, always turn the same way; straight runs are allowed.
    /// </summary>
    public static bool IsConvex(IList<Point3D> points, double tolerance)
    {
        if (points.Count < 3)
            return true;
        if (!FitHalfspace(points, out var plane, tolerance))
            return false;
        Vector3D normal = plane.ComputeNormal();
        int sign = 0;
        for (int i = 0; i < points.Count; i++)
        {
            Vector3D incoming = points[(i + 1) % points.Count] - points[i];
            Vector3D outgoing = points[(i + 2) % points.Count] - points[(i + 1) % points.Count];
            double turn = incoming.Cross(outgoing).Dot(normal);
            if (Math.Abs(turn) <= tolerance * (incoming.Length() + outgoing.Length()))
                continue;
            int current = Math.Sign(turn);
            if (sign != 0 && current != sign)
                return false;
            sign = current;
        }

        return true;
    }
}
