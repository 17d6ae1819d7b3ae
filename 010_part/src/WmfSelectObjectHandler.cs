/*
 * Passes the object at the record's 16-bit table index to context.aa; an index past the table's
 * end is ignored.
 */
using System;
using System.Runtime.InteropServices;

static class WmfSelectObjectHandler {
    public static void SelectObject(ReadOnlySpan<byte> data, RenderContext context, GdiObject[] objects) {
        var ind = MemoryMarshal.Read<ushort>(data);
        if (ind >= objects.Length) {
            return;
        }
        context.aa(objects[ind]);
    }
}
