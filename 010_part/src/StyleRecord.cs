/*
 * Decodes 12 bytes: a BrushStyle from offset 0, a color from bytes 4 to 7 exposed as Bounds, and a
 * StyleMode from offset 8.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class StyleRecord : RecordBase
{
	public enum StyleMode : int
	{
		Mode6 = 6,
		Mode7 = 7,
		Mode8 = 8,
		Mode9 = 9,
		Mode10 = 10,
		Mode11 = 11
	}

	private readonly BrushStyle kind;
	private readonly RgbColor bounds;
	private readonly StyleMode mode;

	public BrushStyle Kind
	{
		get { return kind; }
	}
	public RgbColor Bounds
	{
		get { return this.bounds; }
	}
	public StyleMode Mode
	{
		get { return this.mode; }
	}

	public StyleRecord(ReadOnlySpan<byte> data)
	{
		int offset = 0;

		kind = (BrushStyle) MemoryMarshal.Read<uint>(data.Slice(offset, 4));
		offset += 4;

		this.bounds = new RgbColor(data.Slice(offset, 4));
		offset += 4;

		// The value is cast without a check, so a number outside 6 to 11 gives an unnamed
		// StyleMode.
		this.mode = (StyleMode) MemoryMarshal.Read<uint>(data.Slice(offset, 4));
	}
}
