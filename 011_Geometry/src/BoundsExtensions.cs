/*
 * Extension helpers that reduce a sequence to one axis-aligned box, all on the same try pattern:
 * false with a null result on empty input, otherwise true. Point bounds are the running per-axis
 * minimum and maximum, and box bounds fold the boxes together with Union.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

internal static class BoundsExtensions {
    public static bool TryMergeBounds(this IEnumerable<BoundingBox2?> spheres, out BoundingBox2? first)
    {
        // Nulls are skipped, so an input of only nulls counts as empty.
        spheres = spheres.Where(e => e is not null);

        using var enumerable = spheres.GetEnumerator();
        if (!enumerable.MoveNext()) {
            first = null;
            return false;
        }

        first = enumerable.Current;

        while (enumerable.MoveNext()) {
            // Each later box widens the result through Union; the filter above keeps Current
            // non-null.
            first = first!.Union(enumerable.Current!);
        }

        return true;
    }

    public static bool TryGetBounds2D(this IEnumerable<Point2D> points, out BoundingBox2D box)
    {
        using var enumerable = points.GetEnumerator();
        if (enumerable.MoveNext() is not true) {
            box = null;
            return false;
        }

        Point2D min = enumerable.Current, max = min;

        while (enumerable.MoveNext()) {
            Point2D current = enumerable.Current;
            // Per-axis min and max: (1,5) then (3,2) give min (1,2) and max (3,5).
            min = new(Math.Min(min.X, current.X), Math.Min(min.Y, current.Y));
            max = new(Math.Max(max.X, current.X), Math.Max(max.Y, current.Y));
        }

        box = new BoundingBox2D(in min, in max);
        return true;
    }

    /// <summary>
    /// Same scan as TryGetBounds2D with a Z axis added, returned as a BoundingBox2.
    /// </summary>
    public static bool TryGetBounds3D(this IEnumerable<Point3D> points, out BoundingBox2? first)
    {
        using var enumerable = points.GetEnumerator();
        if (enumerable.MoveNext() is not true) {
            first = null;
            return false;
        }

        Point3D min = enumerable.Current, max = min;

        while (enumerable.MoveNext()) {
            Point3D current = enumerable.Current;
            min = new(Math.Min(min.X, current.X), Math.Min(min.Y, current.Y), Math.Min(min.Z, current.Z));
            max = new(Math.Max(max.X, current.X), Math.Max(max.Y, current.Y), Math.Max(max.Z, current.Z));
        }

        first = new BoundingBox2(in min, in max);
        return true;
    }
}
