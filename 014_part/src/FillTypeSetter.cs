/*
 * Selects the fill type. For types other than Solid and Vector, it also reads an optional spacing
 * and angle, storing them in separate fields for FiledParallel and for FracHatch.
 */
using SpinFire.LinearAlgebra.Primitives;

internal static class FillTypeSetter
{
    public const string FillTypeCode = "FT";

    /// <summary>Execute FT.</summary>
    public static void ApplyFillType(PlotStreamReader reader, FrameState plotter)
    {
        // With no argument the type returns to Solid, but stored spacings and angles stay as they
        // are.
        if (!reader.ReadInteger(out int fillType))
        {
            plotter._fillType = PlotterFillType.Solid;
            return;
        }

        PlotterFillType ft = (PlotterFillType)fillType;
        plotter._fillType = ft;

        // For any other non-solid type, the spacing and angle are still read from the stream but
        // not stored.
        if (ft != PlotterFillType.Solid && ft != PlotterFillType.Vector)
        {
            if (reader.ReadDecimal(out float spacingX))
            {
                switch (ft)
                {
                    case PlotterFillType.FiledParallel:
                        plotter._fillSpacing = spacingX;
                        break;
                    case PlotterFillType.FracHatch:
                        plotter._fracHatchSpacing = spacingX;
                        break;
                }
            }

            // The angle read is tried whether or not a spacing was found.
            if (reader.ReadDecimal(out float angle))
            {
                switch (ft)
                {
                    case PlotterFillType.FiledParallel:
                        plotter._fillAngle = angle;
                        break;
                    case PlotterFillType.FracHatch:
                        plotter._fracHatchAngle = angle;
                        break;
                }
            }
        }
    }
}
