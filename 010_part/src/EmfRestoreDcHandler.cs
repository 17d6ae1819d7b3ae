/*
 * Reads a signed 32-bit saved-state number and passes it to context.v with true as the second
 * argument.
 */
using System;
using System.Runtime.InteropServices;

static class EmfRestoreDcHandler {
    public static void RestoreDc(ReadOnlySpan<byte> data, RenderContext context) {
        int savedDC = MemoryMarshal.Read<int>(data);
        context.v(savedDC, true);
    }
}
