/*
 * Stores the record's first 16-bit value in au. In the enums, Left, Top and NoUpdateCp share 0.
 * Center (6) contains Right's bit (2), and Baseline (24) contains Bottom's (8), so test the wider
 * value first.
 */
using System;
using System.Runtime.InteropServices;

static class WmfSetTextAlignHandler {
    public static void SetTextAlign(ReadOnlySpan<byte> data, RenderContext context) {
        context.au = MemoryMarshal.Read<ushort>(data.Slice(0, 2));
    }

    public enum TextAlignFlags : int {
        Left = 0,
        Top = 0,
        NoUpdateCp = 0,
        UpdateCp = 1,
        Right = 2,
        Center = 6,
        Bottom = 8,
        Baseline = 24,
        RtlReading = 256,
    }

    public enum TextAlignment : int {
        Left = 0,
        Top = 0,
        Right = 2,
        Center = 6,
        Bottom = 8,
        Baseline = 24,
    }
}
