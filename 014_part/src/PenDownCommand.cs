/*
 * Sets state.ec to hw.b, which makes PA and PR emit segments, then builds a polyline that starts
 * at state.bs. Each coordinate pair is absolute when state.ed is hx.a and otherwise relative to
 * the previous point.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;

internal static class PenDownCommand
{
    public const string PenDownCode = "PD";
    public static void ExecutePenDown(PlotStreamReader reader, FrameState state)
    {
        state.ec = FrameState.hw.b;
        List<Point2F> points = new List<Point2F>() { state.bs };
        long end = reader.Length;
        while (reader.Position < end) {
            if (!reader.ReadDecimal(out float x) || !reader.ReadDecimal(out float y)) {
                break;
            }

            if (state.ed == FrameState.hx.a) {
                points.Add(new Point2F(x, y));
            } else {
                // Relative pairs add to the last point in the list, so from (0,0) the pairs 0,10
                // then 5,0 give (0,10) and (5,10).
                int cur = points.Count - 1;
                state.bs = points[cur];
                points.Add(new Point2F(state.bs.X + x, state.bs.Y + y));
            }
        }

        if (state.gn) {
            state.go[state.go.Count - 1].AddRange(points);
        } else {
            state.s(points.ToArray());
        }

        state.bs = points[points.Count - 1];
    }
}
