/*
 * Fits a Fit to a list of points. TryFit builds a starting Fit from the points' bounds and runs
 * eight iterations through Fit and FitCore down to FitBox, which does the work.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

internal static partial class ShapeFitter
{
    private const double DegenerateLengthSquared = 1E-18;
    public static bool TryFit(this IList<Point3D> points, out Fit fit)
    {
        BoundingBox2 bounds;
        // An empty list, or bounds that cannot be found, gives false and a null fit.
        if (points.Count == 0 || !BoundsExtensions.TryGetBounds3D(points, out bounds))
        {
            fit = null;
            return false;
        }
        fit = Fit(8, points, new Fit(bounds));
        return true;
    }
    public static Fit Fit(int iterations, IList<Point3D> points, Fit initial)
    {
        int count = iterations;
        Fit result;
        CancellationToken cancellationToken = CancellationToken.None;
        SpinFire.LinearAlgebra.Primitives.Matrix4x4D transform;
        transform = default(SpinFire.LinearAlgebra.Primitives.Matrix4x4D);
        // Fit always runs without cancellation and with a default transform, and it discards
        // FitCore's return value.
        FitCore(count, in points, in initial, in cancellationToken, out result, in transform);
        return result;
    }
    public static bool FitCore(int iterations, in IList<Point3D> points, in Fit initial, in CancellationToken cancellationToken, out Fit result, in SpinFire.LinearAlgebra.Primitives.Matrix4x4D transform = default(SpinFire.LinearAlgebra.Primitives.Matrix4x4D))
    {
        // FitBox gets the iteration count plus ten as its second limit, so eight iterations give
        // 18.
        return ShapeFitter.FitBox(iterations, in points, in initial, in transform, iterations + 10, out result, cancellationToken);
    }
}
