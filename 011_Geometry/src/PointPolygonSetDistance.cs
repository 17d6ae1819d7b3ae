/*
 * Measures the squared distance from a point to a set of faces stored as a flat index list and
 * keeps the nearest point over all faces; Distance takes its square root.
 */
using System;
using SpinFire.LinearAlgebra.Primitives;

internal static class PointPolygonSetDistance
{
    public static double Distance(this in Point3D point, ContactPoint polygons, out Point3D nearest)
    {
        return Math.Sqrt(PointPolygonSetDistance.MinimumDistance(in point, polygons, out nearest));
    }
    public static double MinimumDistance(this in Point3D point, ContactPoint polygons, out Point3D nearest)
    {
        nearest = Point3D.Origin;
        double best = double.MaxValue;
        if (polygons == null || polygons.Faces.Length == 0)
        {
            // NaN, not MaxValue, marks a null or faceless set, and nearest stays the origin.
            return double.NaN;
        }
        Point3D[] vertices = polygons.Vertices;
        int[] faces = polygons.Faces;
        // Each face is its vertex count followed by that many indices, and only the first three
        // indices are used: for {4,a,b,c,d,3,e,f,g} the loop reads at 0, then 0+4+1=5, then
        // 5+3+1=9 and stops.
        for (int index = 0; index < faces.Length; index += faces[index], index++)
        {
            Point3D first = vertices[faces[index + 1]];
            Point3D second = vertices[faces[index + 2]];
            Point3D third = vertices[faces[index + 3]];
            double distance;
            Point3D candidate;
            distance = PointQuadDistance.SquaredDistance(in point, in first, in second, in third, out candidate);
            if (distance < best)
            {
                best = distance;
                nearest = candidate;
            }
        }
        return best;
    }
}
