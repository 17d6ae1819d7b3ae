/*
 * Sets the character size directly from width and height. Unlike SR, which halves them and passes
 * them through Cord, it stores them as given. A missing value resets the size through Cord().
 */
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Absolute character size.</summary>
internal static class InputPointSetter
{
    public const string InputPointCode = "SI";

    /// <summary>Execute SI.</summary>
    public static void ApplyInputPoint(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadDecimal(out float width) ||
            !reader.ReadDecimal(out float height))
        {
            plotter._charSize = plotter.Cord();
            return;
        }

        plotter._charSize = new Point2F(width, height);
    }
}
