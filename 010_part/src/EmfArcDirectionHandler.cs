/*
 * Stores the record's first four bytes, read as an unsigned integer, in the context's av field.
 */
using System;
using System.Runtime.InteropServices;

static class EmfArcDirectionHandler {
    public static  void SetArcDirection(ReadOnlySpan<byte> data, RenderContext context) {
        context.av = MemoryMarshal.Read<uint>(data);
    }

    public enum ArcDirection : int {
        CounterClockwise = 1,
        Clockwise = 2,
    }
}
