using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;

/// <summary>Input relative P1 and P2 (0-100 percent of picture frame).</summary>
internal static class InitialRelativePoint
{
    public const string InitialRelativeCode = "IR";

    /// <summary>Execute IR.</summary>
    public static void ApplyInitialRelativePoint(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadDecimal(out float x) ||
            !reader.ReadDecimal(out float y))
        {
            // With no values, P1 and P2 return to their defaults, the same as IP with no
            // parameters.
            plotter._p1 = FrameState._defP1;
            plotter._p2 = FrameState._defP2;
            plotter._charSize = plotter.Cord();
            return;
        }

        Point2F oldP1 = plotter._p1;
        plotter._p1 = new Point2F(plotter._pictureWidth / 100f * x, plotter._pictureHeight / 100f * y);

        if (!reader.ReadDecimal(out float x2) ||
            !reader.ReadDecimal(out float y2))
        {
            // With only P1 given, P2 is the old P2 shifted by the change in P1, not by a percentage.
            plotter._p2 = new Point2F(plotter._p2.X + (plotter._p1.X - oldP1.X), plotter._p2.Y + (plotter._p1.Y - oldP1.Y));
            plotter._charSize = plotter.Cord(plotter._charSize.X, plotter._charSize.Y);
            return;
        }

        plotter._p2 = new Point2F(plotter._pictureWidth / 100f * x2, plotter._pictureHeight / 100f * y2);

        // The scaled P1 is compared with the scaled P2. When they are equal, P2 is moved by
        // 0.025 so the two do not share an axis value.
        if (EqualityUtilities.AreEqual(plotter._p1.X, plotter._p2.X))
        {
            plotter._p2 = new Point2F(plotter._p2.X + 0.025f, plotter._p2.Y);
        }

        if (EqualityUtilities.AreEqual(plotter._p1.Y, plotter._p2.Y))
        {
            plotter._p2 = new Point2F(plotter._p2.X, plotter._p2.Y + 0.025f);
        }

        plotter._charSize = plotter.Cord(plotter._charSize.X, plotter._charSize.Y);
    }
}
