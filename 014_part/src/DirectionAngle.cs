/*
 * Sets the character direction in degrees from a run/rise pair through Atan2, so run 1 and rise 1
 * give 45. A missing value resets the direction to 0.
 */
using System;

/// <summary>Absolute direction.</summary>
internal static class DirectionAngle
{
    public const string DirectionAngleCode = "DI";

    /// <summary>Execute DI.</summary>
    public static void ApplyDirectionAngle(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadDecimal(out float run) ||
            !reader.ReadDecimal(out float rise))
        {
            plotter._charDir = 0;
            return;
        }

        plotter._charDir = (float)(Math.Atan2(rise, run) * (180 / Math.PI));
    }
}
