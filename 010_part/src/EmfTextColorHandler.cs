/*
 * Sets az to an opaque color built from the record's first three bytes as red, green and blue.
 */
using System;
using System.Drawing;

static class EmfTextColorHandler {

    public static void SetTextColor(ReadOnlySpan<byte> data, RenderContext context) {
        var color = new RgbColor(data);
        context.az = Color.FromArgb(color.Red, color.Green, color.Blue);
    }
}
