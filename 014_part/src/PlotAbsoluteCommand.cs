/*
 * Sets state.ed to hx.a, which also makes later pen commands read absolute pairs. For each
 * coordinate pair it emits a two-point segment from state.bs when state.ec is hw.b, and otherwise
 * only moves state.bs.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;

internal static class PlotAbsoluteCommand
{
    public const string PlotAbsoluteCode = "PA";
    public static void ExecutePlotAbsolute(PlotStreamReader reader, FrameState state)
    {
        {
            state.ed = FrameState.hx.a;
            long end = reader.Length;
            while (reader.Position < end)
            {
                // A missing or unparsable number ends the command; a lone x without a y is read
                // and dropped.
                if (!reader.ReadDecimal(out float x))
                {
                    return;
                }

                if (!reader.ReadDecimal(out float y))
                {
                    return;
                }

                if (state.ec == FrameState.hw.b)
                {
                    // Example: state.bs at (0,0) with PA 10,20 yields the segment (0,0)-(10,20)
                    // and leaves state.bs at (10,20).
                    Point2F[] segment = new Point2F[2];
                    segment[0] = state.bs;
                    segment[1] = new Point2F(x, y);
                    if (state.gn)
                    {
                        state.go[state.go.Count - 1].AddRange(segment);
                    }
                    else
                    {
                        state.s(segment);
                    }

                    state.bs = segment[1];
                }
                else
                {
                    state.bs = new Point2F(x, y);
                }
            }
        }
    }
}
