/*
 * Reads two coordinate pairs and an optional tolerance (default 5) and forwards them to state.r; a
 * missing coordinate returns with no call, and state.bs is not changed here.
 */
using SpinFire.LinearAlgebra.Primitives;

internal static class ArcThroughCommand
{
    public const string ArcThroughCode = "AT";
    public static void ExecuteArcThrough(PlotStreamReader reader, FrameState state)
    {
        if (!reader.ReadDecimal(out float middleX) ||
            !reader.ReadDecimal(out float middleY) ||
            !reader.ReadDecimal(out float endX) ||
            !reader.ReadDecimal(out float endY))
        {
            return;
        }

        if (!reader.ReadDecimal(out float tolerance))
        {
            tolerance = 5;
        }

        state.r(new Point2F(middleX, middleY), new Point2F(endX, endY), tolerance);
    }
}
