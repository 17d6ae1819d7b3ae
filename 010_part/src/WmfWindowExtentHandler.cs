/*
 * Stores the record's two 16-bit values as Size(second, first) in ap, so 10 then 20 gives width
 * 20, height 10.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

static class WmfWindowExtentHandler {
    public static void SetWindowExtent(ReadOnlySpan<byte> data, RenderContext context) {
        var span = MemoryMarshal.Cast<byte, short>(data);
        short yViewportExt = span[0];
        short xViewportExt = span[1];
        context.ap = new System.Drawing.Size(xViewportExt, yViewportExt);
    }

}
