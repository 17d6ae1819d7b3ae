/*
 * Builds a BrushObject from the record and puts it in the first null table slot; if no slot is
 * free, the brush is discarded.
 */
using System;
static class WmfCreateBrushHandler {
    public static void CreateBrush(ReadOnlySpan<byte> data, ref GdiObject[] objects) {
        var lb = new BrushDefinition(data);

        var r = new BrushObject(lb.Style, lb.Color, lb.Hatch);

        for (int i = 0; i < objects.Length; i++) {
            if (objects[i] == null) {
                objects[i] = r;
                break;
            }
        }
    }
}
