/*
 * Reads two 32-bit integers, x then y, and stores them as a Size in aq; fewer than eight bytes
 * makes the span indexing throw.
 */
using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Linq;
using System.Runtime.InteropServices;

static class EmfViewportExtentHandler {
    public static void SetViewportExtent(ReadOnlySpan<byte> data, RenderContext context) {
        var span = MemoryMarshal.Cast<byte, int>(data);
        int xViewportExt = span[0];
        int yViewportExt = span[1];
        context.aq = new System.Drawing.Size(xViewportExt, yViewportExt);
    }
}
