using System.Linq;
using System;
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

internal static class VolumeCalculator
{
    /// <summary>
    /// This is six times the signed volume of the tetrahedron spanned by the origin and the three
    /// points, divided by 6. The sign follows the winding of p0, p1, p2 as seen from the origin.
    /// </summary>
    public static double SignedVolume(in Point3D p0, in Point3D p1, in Point3D p2)
    {
        double v311 = p2.X * p1.Y * p0.Z, v131 = p1.X * p2.Y * p0.Z;
        double v321 = p2.X * p0.Y * p1.Z, v231 = p0.X * p2.Y * p1.Z;
        double v211 = p1.X * p0.Y * p2.Z, v121 = p0.X * p1.Y * p2.Z;
        double volume = (1.0 / 6.0) * (-v311 + v131 + v321 - v231 - v211 + v121);
        return volume;
    }

    public static double TetrahedronVolume(Point3D[] p)
    {
        // Only the first three points are read. A polygon with more corners contributes just that
        // one triangle.
        return SignedVolume(in p[0], in p[1], in p[2]);
    }

    /// <summary>
    /// Gets the volume.
    /// </summary>
    /// <param name="store">The store.</param>
    /// <param name="fpIndices">The index ordering.</param>
    public static double ComputeMeshVolume(IList<Point3D> store, IList<int> fpIndices)
    {
        double volume = 0.0;
        // Each record is a length followed by that many indices, so k jumps by length + 1. Only
        // the first three indices of a record are used. Over a closed surface the signed parts add
        // up to the enclosed volume whatever the origin, and the absolute value removes the
        // dependence on winding.
        for (int k = 0; k < fpIndices.Count; k += fpIndices[k] + 1)
        {
            volume += SignedVolume(store[fpIndices[k + 1]], store[fpIndices[k + 2]], store[fpIndices[k + 3]]);
        }

        return Math.Abs(volume);
    }

    /// <summary>
    /// Centre of mass of the solid a closed mesh encloses (face records as in ComputeMeshVolume),
    /// and the largest distance from it to a vertex. False, with the vertex mean as centre, when
    /// the mesh encloses no volume.
    /// </summary>
    public static bool TryComputeCentroid(IList<Point3D> store, IList<int> fpIndices, out Point3D center, out double radius)
    {
        double volume = 0.0, x = 0.0, y = 0.0, z = 0.0;
        for (int k = 0; k < fpIndices.Count; k += fpIndices[k] + 1)
        {
            Point3D p0 = store[fpIndices[k + 1]], p1 = store[fpIndices[k + 2]], p2 = store[fpIndices[k + 3]];
            double v = SignedVolume(in p0, in p1, in p2);
            volume += v;
            x += v * (p0.X + p1.X + p2.X) / 4.0;
            y += v * (p0.Y + p1.Y + p2.Y) / 4.0;
            z += v * (p0.Z + p1.Z + p2.Z) / 4.0;
        }

        bool hasVolume = Math.Abs(volume) > 1e-300;
        center = hasVolume
            ? new Point3D(x / volume, y / volume, z / volume)
            : new Point3D(store.Average(p => p.X), store.Average(p => p.Y), store.Average(p => p.Z));
        var c = center;
        radius = store.Count == 0 ? 0.0 : store.Max(p => c.DistanceTo(p));
        return hasVolume;
    }
}
