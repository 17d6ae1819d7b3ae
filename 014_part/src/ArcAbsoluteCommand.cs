/*
 * Reads a center point, a sweep and an optional tolerance (default 5), passes them to state.q,
 * appends the points to the last list in state.go when state.gn is set or else hands them to
 * state.s, and leaves the last point in state.bs.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;

internal static class ArcAbsoluteCommand
{
    public const string ArcAbsoluteCode = "AA";
    public static void ExecuteArcAbsolute(PlotStreamReader reader, FrameState state)
    {
        if (!reader.ReadDecimal(out float centerX) ||
            !reader.ReadDecimal(out float centerY))
        {
            return;
        }

        if (!reader.ReadDecimal(out float sweep))
        {
            return;
        }

        if (!reader.ReadDecimal(out float tolerance))
        {
            tolerance = 5;
        }

        List<Point2F> points = state.q(new Point2F(centerX, centerY), 0, sweep, tolerance, 0, true, true);
        if (state.gn)
        {
            state.go[state.go.Count - 1].AddRange(points);
        }
        else
        {
            state.s(points.ToArray());
        }

        state.bs = points[points.Count - 1];
    }
}
