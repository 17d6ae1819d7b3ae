/*
 * Value types that read fixed-size fields from raw record bytes, plus the brush and pen objects
 * kept in the WMF object table. Each constructor reads fields at fixed offsets with MemoryMarshal
 * in the machine's byte order. A span shorter than the layout throws rather than being padded, and
 * trailing bytes beyond the layout are ignored. BrushObject and PenObject derive from the empty
 * GdiObject so that both fit in one GdiObject[] table.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// Uses bytes 0 to 2 only; a fourth byte in a longer slice is ignored.
/// </summary>
readonly struct RgbColor {
    public readonly byte Red;
    public readonly byte Green;
    public readonly byte Blue;

    public RgbColor(ReadOnlySpan<byte> data) {
        this.Red = data[0];
        this.Green = data[1];
        this.Blue = data[2];
    }
}

/// <summary>
/// The layout is 8 bytes: style at 0, color at 2 to 5 with byte 5 unused, and hatch at 6. A shorter
/// span makes Slice throw.
/// </summary>
readonly struct BrushDefinition {
    public readonly BrushStyle Style;
    public readonly RgbColor Color;
    public readonly HatchStyle Hatch;

    public BrushDefinition(ReadOnlySpan<byte> data) {
        int offset = 0;
        this.Style = (BrushStyle)MemoryMarshal.Read<ushort>(data.Slice(offset, 2));
        offset += 2;
        this.Color = new RgbColor(data.Slice(offset, 4));
        offset += 4;
        this.Hatch = (HatchStyle)MemoryMarshal.Read<short>(data.Slice(offset, 2));
    }
}
readonly struct Int32Point {
    public readonly int X;
    public readonly int Y;


    public Int32Point(ReadOnlySpan<byte> data) {
        var span = MemoryMarshal.Cast<byte, int>(data);
        this.X = span[0];
        this.Y = span[1];
    }
}

readonly struct Int16Point {
    public readonly short X;
    public readonly short Y;


    public Int16Point(ReadOnlySpan<byte> data) {
        var span = MemoryMarshal.Cast<byte, short>(data);
        this.X = span[0];
        this.Y = span[1];
    }
}

/// <summary>
/// Reads 16 bytes in the order Left, Top, Right, Bottom.
/// </summary>
readonly struct Int32Rect {
    public readonly int Left;
    public readonly int Top;
    public readonly int Right;
    public readonly int Bottom;


    public Int32Rect(ReadOnlySpan<byte> data) {
        var span = MemoryMarshal.Cast<byte, int>(data);
        this.Left = span[0];
        this.Top = span[1];
        this.Right = span[2];
        this.Bottom = span[3];
    }
}

readonly struct UInt32Point {
    public readonly uint X;
    public readonly uint Y;


    public UInt32Point(ReadOnlySpan<byte> data) {
        var span = MemoryMarshal.Cast<byte, uint>(data);
        this.X = span[0];
        this.Y = span[1];
    }
}

class BrushObject : GdiObject {
    readonly BrushStyle style;
    readonly RgbColor color;
    readonly HatchStyle hatch;

    public BrushStyle Style => style;

    public RgbColor Color => color;

    public HatchStyle Hatch => hatch;

    public BrushObject(BrushStyle style, in RgbColor color, HatchStyle hatch) {
        this.style = style;
        this.color = color;
        this.hatch = hatch;
    }
}

class GdiObject {
}

class PenObject : GdiObject {
    readonly PenStyleFlags style;
    readonly Int16Point width;
    readonly RgbColor color;

    public PenStyleFlags Style => style;

    public Int16Point Width => width;

    public RgbColor Color => color;

    /// <summary>
    /// The layout is 10 bytes: style at 0, width at 2 as two shorts X and Y, and color at 6 to 9
    /// with byte 9 unused.
    /// </summary>
    public PenObject(ReadOnlySpan<byte> data) {
        int offset = 0;
        this.style = (PenStyleFlags)MemoryMarshal.Read<ushort>(data.Slice(offset, 2));
        offset += 2;
        this.width = new Int16Point(data.Slice(offset, 4));
        offset += 4;
        this.color = new RgbColor(data.Slice(offset, 4));
    }

    /// <summary>
    /// Solid and the three cap names all equal 0, so they can't be told apart in a value. The join
    /// bits and Geometric sit above the low style numbers 0 to 8.
    /// </summary>
    public enum PenStyleFlags : int {
        Solid = 0,
        RoundCap = 0,
        SquareCap = 0,
        FlatCap = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        Null = 5,
        InsideFrame = 6,
        UserStyle = 7,
        Alternate = 8,
        RoundJoin = 256,
        BevelJoin = 512,
        MiterJoin = 4096,
        Geometric = 8192,
    }
}
