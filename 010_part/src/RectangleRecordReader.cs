/*
 * Reads an Int32Rect from the first 16 bytes and four ints, x, y, width and height, from the next
 * 16. It then passes them with the buffer and flags to context.t.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

internal static class RectangleRecordReader
{
	public static void ReadRectangleRecord(ReadOnlySpan<byte> data, List<byte> buffer, uint flags, RenderContext context)
	{
		int offset = 0;

		Int32Rect bounds = new Int32Rect(data.Slice(offset, 16));
		offset += 16;

		ReadOnlySpan<int> values = MemoryMarshal.Cast<byte, int>(data.Slice(offset, 16));
		int x = values[0];
		int y = values[1];
		int width = values[2];
		int height = values[3];

		Point location = new Point(x, y);
		Size size = new Size(width, height);

		context.t(buffer, flags, in bounds, location, size);
	}
}
