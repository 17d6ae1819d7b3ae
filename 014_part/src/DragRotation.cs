/*
 * Sets the character direction from run and rise scaled as percentages of the P1-P2 span. For
 * example, run 1 and rise 1 over a 200 by 100 span become atan2(1, 2), about 26.6 degrees.
 */
using System;

/// <summary>Relative direction.</summary>
internal static class DragRotation
{
    public const string DragRotationCode = "DR";

    /// <summary>Execute DR.</summary>
    public static void ApplyDragRotation(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadDecimal(out float run) ||
            !reader.ReadDecimal(out float rise))
        {
            // Without arguments the result is 0 degrees, or 180 when P2.X is less than P1.X.
            plotter._charDir = (float)(Math.Atan2(0d, (plotter._p2.X - plotter._p1.X) / 100f) * (180 / Math.PI));
            return;
        }

        run *= (plotter._p2.X - plotter._p1.X) / 100f;
        rise *= (plotter._p2.Y - plotter._p1.Y) / 100f;
        plotter._charDir = (float)(Math.Atan2(rise, run) * (180 / Math.PI));
    }
}
