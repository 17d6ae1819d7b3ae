/*
 * Works like the absolute arc command, except the two leading numbers are offsets from state.bs,
 * so the point handed to state.q depends on where the previous command left state.bs.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;

internal static class ArcRelativeCommand
{
    public const string ArcRelativeCode = "AR";
    public static void ExecuteArcRelative(PlotStreamReader reader, FrameState state)
    {
        if (!reader.ReadDecimal(out float offsetX) ||
            !reader.ReadDecimal(out float offsetY))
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

        // Example: state.bs at (100,50) with offsets 10,-5 gives (110,45).
        Point2F center = new Point2F(offsetX + state.bs.X, offsetY + state.bs.Y);
        List<Point2F> points = state.q(center, 0, sweep, tolerance, 0, true, true);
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
