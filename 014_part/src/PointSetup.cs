/*
 * Sets the picture size. It first clears the polygon and moves P1 and the pen to the default P1.
 * The first number then sets the height and P2.Y, and the second sets the width and P2.X.
 */
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Plot size.</summary>
internal static class PointSetup
{
    public const string PointSetupCode = "PS";

    /// <summary>Execute PS.</summary>
    public static void ApplyPointSetup(PlotStreamReader reader, FrameState plotter)
    {
        plotter._polygon.Clear();
        plotter._p1 = FrameState._defP1;
        plotter._penPoint = new Point2F(plotter._p1.X, plotter._p1.Y);

        // With no argument, the default size and P2 are restored. A non-positive value stops after
        // the resets above, as does a missing or non-positive width.
        if (!reader.ReadInteger(out int dot))
        {
            plotter._pictureHeight = FrameState._pictureHeightDef;
            plotter._pictureWidth = FrameState._pictureWidthDef;
            plotter._p2 = FrameState._defP2;
            return;
        }

        if (dot <= 0)
        {
            return;
        }

        plotter._pictureHeight = dot;
        plotter._p2 = new Point2F(plotter._p2.X, dot);

        if (!reader.ReadInteger(out int width) || width <= 0)
        {
            return;
        }

        plotter._pictureWidth = width;
        plotter._p2 = new Point2F(width, plotter._p2.Y);
    }
}
