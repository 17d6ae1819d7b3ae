/*
 * Stores the record's 32-bit x, y pair as a System.Drawing.Point in the context's @as field.
 */
using SpinFire.LinearAlgebra.Primitives;
using System;

static class EmfViewportOriginHandler {
    public static void SetViewportOrigin(ReadOnlySpan<byte> data, RenderContext context) {
        var coord = new Int32Point(data);
        context.@as = new System.Drawing.Point(coord.X, coord.Y);
    }
}
