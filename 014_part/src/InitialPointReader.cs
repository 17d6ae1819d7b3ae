/*
 * Sets P1 and P2 from integer pairs, then recomputes the character size by passing its current
 * values through Cord.
 */
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Input P1 and P2 (absolute, picture-frame coordinates).</summary>
internal static class InitialPointReader
{
    public const string InitialPointCode = "IP";

    /// <summary>Execute IP.</summary>
    public static void ApplyInitialPoint(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadInteger(out int p1X) ||
            !reader.ReadInteger(out int p1Y))
        {
            // Without a full P1, both points return to their defaults and Cord runs with no
            // arguments.
            plotter._p1 = FrameState._defP1;
            plotter._p2 = FrameState._defP2;
            plotter._charSize = plotter.Cord();
            return;
        }

        plotter._p1 = new Point2F(p1X, p1Y);

        if (!reader.ReadInteger(out int p2X) ||
            !reader.ReadInteger(out int p2Y))
        {
            // A P1 given alone resets P2 to its default, rather than keeping the old P2.
            plotter._p2 = FrameState._defP2;
            plotter._charSize = plotter.Cord(plotter._charSize.X, plotter._charSize.Y);
            return;
        }

        plotter._p2 = new Point2F(p2X, p2Y);
        plotter._charSize = plotter.Cord(plotter._charSize.X, plotter._charSize.Y);
    }
}
