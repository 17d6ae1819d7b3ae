/*
 * Nulls the table slot named by the record's first unsigned 16-bit value; an index past the
 * table's end is ignored.
 */
using System;
using System.Runtime.InteropServices;

static class WmfDeleteObjectHandler {
    public static void DeleteObject(ReadOnlySpan<byte> data, ref GdiObject[] objects) {
        var ind = MemoryMarshal.Read<ushort>(data);
        if (ind >= objects.Length) {
            return;
        }
        objects[ind] = null;
    }
}
