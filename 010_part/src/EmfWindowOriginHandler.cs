/*
 * Stores the record's 32-bit x, y pair as a System.Drawing.Point in ar.
 */
using SpinFire.LinearAlgebra.Primitives;
using System;

static class EmfWindowOriginHandler {
    public static void SetWindowOrigin(ReadOnlySpan<byte> data, RenderContext context) {
        var coord = new Int32Point(data);
        context.ar = new System.Drawing.Point(coord.X, coord.Y);
    }
}
