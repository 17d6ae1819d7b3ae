/*
 * Adds LINQ-style helpers for HPS points and vectors: component-wise sums, centroids as the sum
 * divided by the count, and wrapping a single value as a one-element sequence.
 */
using System.Collections.Generic;
using System.Linq;
using HPS;

namespace SpinFire.Graphics.Utilities;

public static class ExtendedLinq {
    public static Point Sum(this IEnumerable<Point> points) {
        var pt = new Point(0.0f, 0.0f, 0.0f);
        foreach (var p in points) {
            pt.x += p.x;
            pt.y += p.y;
            pt.z += p.z;
        }

        return pt;
    }

    public static Vector Sum(this IEnumerable<Vector> vectors) {
        var v = new Vector(0.0f, 0.0f, 0.0f);
        foreach (var vertex in vectors) {
            v.x += vertex.x;
            v.y += vertex.y;
            v.z += vertex.z;
        }

        return v;
    }

    public static Point Centroid(this IEnumerable<Point> points) {
        // Reusing an IList or materializing once lets Sum and Count share one enumeration; for
        // (0,0,0) and (2,4,6) the result is (2,4,6) / 2 = (1,2,3).
        var pts = points as IList<Point> ?? points.ToList();
        return pts.Sum() / pts.Count;
    }

    public static Vector Centroid(this IEnumerable<Vector> points) {
        var pts = points as IList<Vector> ?? points.ToList();
        return pts.Sum() / pts.Count;
    }

    public static IEnumerable<T> Singleton<T>(this T value) {
        return new[] { value };
    }
}
