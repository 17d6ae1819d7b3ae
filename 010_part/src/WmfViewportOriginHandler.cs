/*
 * Stores the record's two 16-bit values as Point(second, first) in @as, so 10 then 20 gives x 20,
 * y 10.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

static class WmfViewportOriginHandler {
    public static void SetViewportOrigin(ReadOnlySpan<byte> data, RenderContext context) {
        var span = MemoryMarshal.Cast<byte, short>(data);
        short yWindowOrg = span[0];
        short xWindowOrg = span[1];
        context.@as = new System.Drawing.Point(xWindowOrg, yWindowOrg);
    }
}
