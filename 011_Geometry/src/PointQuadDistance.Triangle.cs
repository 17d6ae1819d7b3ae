using SpinFire.LinearAlgebra.Primitives;

internal static partial class PointQuadDistance
{
    /// <summary>
    /// Squared distance from the point to the triangle, with the nearest point of the triangle
    /// (inside, on an edge or at a corner, found by the Voronoi region of the point).
    /// </summary>
    public static double SquaredDistance(in Point3D point, in Point3D first, in Point3D second, in Point3D third, out Point3D nearest)
    {
        Vector3D ab = second - first, ac = third - first, ap = point - first;
        double d1 = ab.Dot(ap), d2 = ac.Dot(ap);
        if (d1 <= 0.0 && d2 <= 0.0)
            return Finish(point, first, out nearest);

        Vector3D bp = point - second;
        double d3 = ab.Dot(bp), d4 = ac.Dot(bp);
        if (d3 >= 0.0 && d4 <= d3)
            return Finish(point, second, out nearest);

        double vc = d1 * d4 - d3 * d2;
        if (vc <= 0.0 && d1 >= 0.0 && d3 <= 0.0)
            return Finish(point, first + ab * (d1 / (d1 - d3)), out nearest);

        Vector3D cp = point - third;
        double d5 = ab.Dot(cp), d6 = ac.Dot(cp);
        if (d6 >= 0.0 && d5 <= d6)
            return Finish(point, third, out nearest);

        double vb = d5 * d2 - d1 * d6;
        if (vb <= 0.0 && d2 >= 0.0 && d6 <= 0.0)
            return Finish(point, first + ac * (d2 / (d2 - d6)), out nearest);

        double va = d3 * d6 - d5 * d4;
        if (va <= 0.0 && d4 - d3 >= 0.0 && d5 - d6 >= 0.0)
            return Finish(point, second + (third - second) * ((d4 - d3) / ((d4 - d3) + (d5 - d6))), out nearest);

        double denominator = 1.0 / (va + vb + vc);
        return Finish(point, first + ab * (vb * denominator) + ac * (vc * denominator), out nearest);
    }

    private static double Finish(in Point3D point, in Point3D found, out Point3D nearest)
    {
        nearest = found;
        return (point - found).LengthSquared();
    }
}
