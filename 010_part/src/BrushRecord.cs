/*
 * Decodes a brush entry from a span of four 4-byte fields: flags at offset 0, size at offset 4, an
 * unread field at offset 8, and a color built from bytes 12 to 15.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BrushRecord : RecordBase
{
	private readonly PenRecord.PenFlags flags;
	private readonly uint size;
	private readonly RgbColor color;

	public PenRecord.PenFlags Flags
	{
		get { return flags; }
	}
	public uint Size
	{
		get { return size; }
	}
	public RgbColor Color
	{
		get { return this.color; }
	}

	public BrushRecord(ReadOnlySpan<byte> data)
	{
		int offset = 0;

		this.flags = (PenRecord.PenFlags) MemoryMarshal.Read<uint>(data.Slice(offset, 4));
		offset += 4;

		this.size = MemoryMarshal.Read<uint>(data.Slice(offset, 4));
		offset += 4;

		offset += 4;

		this.color = new RgbColor(data.Slice(offset, 4));
	}
}
