/*
 * Stores a PenObject parsed from the record in the first null table slot; if none is free, it is
 * discarded.
 */
using System;

static class WmfCreatePenHandler {

    public static void CreatePen(ReadOnlySpan<byte> data, ref GdiObject[] objects) {
        var e = new PenObject(data);
        for (int i = 0; i < objects.Length; i++) {
            if (objects[i] == null) {
                objects[i] = e;
                break;
            }
        }
    }
}
