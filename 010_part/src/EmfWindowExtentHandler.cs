/*
 * Reads two 32-bit integers, x then y, and stores them as a Size in ap, in the same way as the
 * viewport-extent handler.
 */
using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Linq;
using System.Runtime.InteropServices;

static class EmfWindowExtentHandler {
    public static void SetWindowExtent(ReadOnlySpan<byte> data, RenderContext context) {
        var span = MemoryMarshal.Cast<byte, int>(data);
        int xExt = span[0];
        int yExt = span[1];
        context.ap = new System.Drawing.Size(xExt, yExt);
    }

}
