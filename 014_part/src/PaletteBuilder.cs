/*
 * Sets pen colours in the frame's pen table from an optional pen index and an optional RGB triple.
 * With no index, the whole table is reset to a default palette. The palette runs white, black,
 * red, green, yellow, blue, magenta, cyan. With an index and three components, each component is
 * rescaled through the low and high bounds stored by ColorRangeReader. If fewer components are
 * read, that pen gets its default palette colour instead.
 */
using System;
using System.Linq;

internal static class PaletteBuilder
{
    public const string PaletteTag = "PC";

    public static void ApplyPalette(PlotStreamReader parameterAcc, FrameState context)
    {
        int pen;
        if (!parameterAcc.ReadInteger(out pen))
        {
            // Only tables of exactly 2, 4 or 8 pens are reset; any other size, such as 6, leaves
            // every pen unchanged.
            switch (context.rgPenDefinitions.Length)
            {
                case 2:
                    context.rgPenDefinitions[0].penColor = System.Drawing.Color.White;
                    context.rgPenDefinitions[1].penColor = System.Drawing.Color.Black;
                    break;

                case 4:
                    context.rgPenDefinitions[0].penColor = System.Drawing.Color.White;
                    context.rgPenDefinitions[1].penColor = System.Drawing.Color.Black;
                    context.rgPenDefinitions[2].penColor = System.Drawing.Color.FromArgb(255, 0, 0);
                    context.rgPenDefinitions[3].penColor = System.Drawing.Color.FromArgb(0, 255, 0);
                    break;

                case 8:
                    context.rgPenDefinitions[0].penColor = System.Drawing.Color.White;
                    context.rgPenDefinitions[1].penColor = System.Drawing.Color.Black;
                    context.rgPenDefinitions[2].penColor = System.Drawing.Color.FromArgb(255, 0, 0);
                    context.rgPenDefinitions[3].penColor = System.Drawing.Color.FromArgb(0, 255, 0);
                    context.rgPenDefinitions[4].penColor = System.Drawing.Color.FromArgb(255, 255, 0);
                    context.rgPenDefinitions[5].penColor = System.Drawing.Color.FromArgb(0, 0, 255);
                    context.rgPenDefinitions[6].penColor = System.Drawing.Color.FromArgb(255, 0, 255);
                    context.rgPenDefinitions[7].penColor = System.Drawing.Color.FromArgb(0, 255, 255);
                    break;
            }
            return;
        }

        int r;
        int g;
        int b;
        if (parameterAcc.ReadInteger(out r) &&
            parameterAcc.ReadInteger(out g) &&
            parameterAcc.ReadInteger(out b))
        {
            // Capping at the high bound first means a component above the range scales to exactly
            // 255.
            r = Math.Min(context.rgushMax256Scaler[0], r);
            g = Math.Min(context.rgushMax256Scaler[1], g);
            b = Math.Min(context.rgushMax256Scaler[2], b);
            // Each component is mapped linearly from low..high onto 0..255 and then clamped. With
            // bounds 0 and 255, r = 128 gives 128. With low 100 and high 200, r = 150 gives
            // 255*50/100 = 127.5, which the byte cast stores as 127. A value below low comes out
            // negative and clamps to 0.
            float sr = Math.Max(0f, Math.Min(255f, 255f * (r - context.rgushBackgroundGreyScaleHSL[0]) / (context.rgushMax256Scaler[0] - context.rgushBackgroundGreyScaleHSL[0])));
            float sg = Math.Max(0f, Math.Min(255f, 255f * (g - context.rgushBackgroundGreyScaleHSL[1]) / (context.rgushMax256Scaler[1] - context.rgushBackgroundGreyScaleHSL[1])));
            float sb = Math.Max(0f, Math.Min(255f, 255f * (b - context.rgushBackgroundGreyScaleHSL[2]) / (context.rgushMax256Scaler[2] - context.rgushBackgroundGreyScaleHSL[2])));
            // An index outside the table is ignored, but its three components have already been
            // consumed.
            if (pen >= 0 && pen < context.rgPenDefinitions.Length)
            {
                context.rgPenDefinitions[pen].penColor = System.Drawing.Color.FromArgb((byte)sr, (byte)sg, (byte)sb);
            }
        }
        else if (pen >= 0 && pen < context.rgPenDefinitions.Length)
        {
            // Indices 8 and above in a larger table match no case and keep their current colour.
            switch (pen)
            {
                case 0: context.rgPenDefinitions[0].penColor = System.Drawing.Color.White; break;
                case 1: context.rgPenDefinitions[1].penColor = System.Drawing.Color.Black; break;
                case 2: context.rgPenDefinitions[2].penColor = System.Drawing.Color.FromArgb(255, 0, 0); break;
                case 3: context.rgPenDefinitions[3].penColor = System.Drawing.Color.FromArgb(0, 255, 0); break;
                case 4: context.rgPenDefinitions[4].penColor = System.Drawing.Color.FromArgb(255, 255, 0); break;
                case 5: context.rgPenDefinitions[5].penColor = System.Drawing.Color.FromArgb(0, 0, 255); break;
                case 6: context.rgPenDefinitions[6].penColor = System.Drawing.Color.FromArgb(255, 0, 255); break;
                case 7: context.rgPenDefinitions[7].penColor = System.Drawing.Color.FromArgb(0, 255, 255); break;
            }
        }
    }
}
