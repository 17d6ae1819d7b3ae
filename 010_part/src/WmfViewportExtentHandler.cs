/*
 * Takes the first 16-bit value as y and the second as x and stores Size(x, y) in aq, so 100 then
 * 50 gives width 50.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

static class WmfViewportExtentHandler {
    public static void SetViewportExtent(ReadOnlySpan<byte> data, RenderContext context) {
        var span = MemoryMarshal.Cast<byte, short>(data);
        short yViewportExt = span[0];
        short xViewportExt = span[1];
        context.aq = new System.Drawing.Size(xViewportExt, yViewportExt);
    }
}
