/*
 * Passes the record's signed 16-bit saved-state number to context.v with false as the second
 * argument.
 */
using System;
using System.Runtime.InteropServices;
static class WmfRestoreDcHandler {
    public static void Restore(ReadOnlySpan<byte> data, RenderContext context) {
        short nSavedDC = MemoryMarshal.Read<short>(data);
        context.v(nSavedDC, false);
    }
}
