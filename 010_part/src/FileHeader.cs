/*
 * Reads a header whose first 16 bytes form an Int32Rect and whose 2-byte version sits at offset
 * 48, after 32 bytes of fields that are skipped without being read.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class FileHeader
{
	private readonly Int32Rect info;
	private readonly ushort version;

	public Int32Rect Info
	{
		get { return this.info; }
	}
	public ushort Version
	{
		get { return this.version; }
	}

	public FileHeader(ReadOnlySpan<byte> data)
	{
		int offset = 0;

		this.info = new Int32Rect(data.Slice(offset, 16));
		offset += 16;

		// 2D transformation matrix
		offset += 16;

		// Pen
		offset += 4;

		// Brush
		offset += 4;

		// Format
		offset += 4;

		// Path
		offset += 4;

		this.version = MemoryMarshal.Read<ushort>(data.Slice(offset, 2));
	}
}
