/*
 * Decodes a 16-byte pen entry: a 4-byte flags value at offset 0, an Int32Point from bytes 4 to 11,
 * and a color from bytes 12 to 15.
 */
using System;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class PenRecord : RecordBase
{
	/// <summary>
	/// BrushRecord also uses this type for its flags. Flag3 and Flag5 to Flag7 are unions of lower
	/// bits; for example, Flag7 equals Flag1 | Flag2 | Flag4.
	/// </summary>
	[Flags]
	public enum PenFlags : int
	{
		Default = 0x00,
		Alternate = 0x00000,
		Reserved = 0x0000,
		Placeholder = 0x0000,
		Flag1 = 0x0001,
		Flag2 = 0x0002,
		Flag3 = 0x0003,
		Flag4 = 0x0004,
		Flag5 = 0x0005,
		Flag6 = 0x0006,
		Flag7 = 0x0007,
		Flag8 = 0x0008,
		Flag256 = 0x0100,
		Flag512 = 0x0200,
		Flag4096 = 0x1000,
		Flag8192 = 0x2000,

		Flag65536 = 0x010000
	}

	private readonly PenFlags flags;
	private readonly Int32Point bounds;
	private readonly RgbColor extra;

	public PenFlags Flags
	{
		get { return flags; }
	}
	public Int32Point Bounds
	{
		get { return bounds; }
	}
	public RgbColor Extra
	{
		get { return this.extra; }
	}

	public PenRecord(ReadOnlySpan<byte> data)
	{
		int offset = 0;

		this.flags = (PenFlags) MemoryMarshal.Read<uint>(data.Slice(offset, 4));
		offset += 4;

		this.bounds = new Int32Point(data.Slice(offset, 8));
		offset += 8;

		this.extra = new RgbColor(data.Slice(offset, 4));
	}
}
