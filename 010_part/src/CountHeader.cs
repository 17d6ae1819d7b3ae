/*
 * Reads a 4-byte count from offset 8 of the span; the first 8 bytes are not read.
 */
using System;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class CountHeader
{
	private readonly uint count;

	public uint Count
	{
		get { return count; }
	}

	public CountHeader(ReadOnlySpan<byte> data)
	{
		int offset = 8;

		this.count = MemoryMarshal.Read<uint>(data.Slice(offset, 4));
	}
}
