/*
 * Sets state.ec to hw.a, so PA and PR only move, then moves state.bs by each coordinate pair,
 * absolutely or relatively depending on state.ed. While state.gn is set, each new position is also
 * added to state.go's last list.
 */
using SpinFire.LinearAlgebra.Primitives;

internal static class PenUpCommand
{
    public const string PenUpCode = "PU";
    public static void ExecutePenUp(PlotStreamReader reader, FrameState state)
    {
        state.ec = FrameState.hw.a;
        long end = reader.Length;
        while (reader.Position < end) {
            if (!reader.ReadDecimal(out float x) || !reader.ReadDecimal(out float y)) {
                return;
            }

            if (state.ed == FrameState.hx.a) {
                state.bs = new Point2F(x, y);
            } else {
                state.bs = new Point2F(state.bs.X + x, state.bs.Y + y);
            }

            if (state.gn) {
                state.go[state.go.Count - 1].Add(state.bs);
            }
        }
    }
}
