/*
 * Reads a radius and an optional tolerance (default 5) and calls state.q from state.bs with 360
 * where the arc commands pass their sweep. It appends the points to state.go's last list or hands
 * them to state.s, and it leaves state.bs unchanged.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;

internal static class CircleCommand
{
    public const string CircleCode = "CI";
    public static void ExecuteCircle(PlotStreamReader reader, FrameState state)
    {
        if (!reader.ReadDecimal(out float radius))
        {
            return;
        }

        if (!reader.ReadDecimal(out float tolerance))
        {
            tolerance = 5;
        }

        List<Point2F> points = state.q(state.bs, radius, 360, tolerance, 0, false, true);

        if (state.gn)
        {
            state.go[state.go.Count - 1].AddRange(points);
        }
        else
        {
            state.s(points.ToArray());
        }
    }
}
