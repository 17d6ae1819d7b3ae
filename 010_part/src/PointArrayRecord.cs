/*
 * Reads a count from a 32-byte header, then reads that many 16-byte Int32Rect entries that follow
 * it.
 */
using System;
using System.Drawing.Text;
using System.Drawing.Imaging;

internal class PointArrayRecord
{
	private readonly Int32Rect[] points;

	public Int32Rect[] Points
	{
		get { return this.points; }
	}

	public PointArrayRecord(ReadOnlySpan<byte> data)
	{
		CountHeader header = new CountHeader(data.Slice(0, 32));

		uint count = header.Count;

		// Rejects a count larger than the bytes after the header can hold; for example, 100 bytes
		// leave 68, which is room for 4 entries.
		if (count > (uint)(data.Length - 32) / 16)
			throw new ArgumentOutOfRangeException(nameof(data));

		// A zero count leaves Points null rather than an empty array.
		if (count > 0)
		{
			this.points = new Int32Rect[count];

			for (int i = 0 ;i < count; i++)
			{
				this.Points[i] = new Int32Rect(data.Slice(32 + (i * 16), 16));
			}
		}
	}
}
