/*
 * Reads a slot index from the first 4 bytes, jumps to offset 20, and stores a BrushRecord parsed
 * from the next 24 bytes at that slot in records. An index past the array end throws.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal static class BrushRecordLoader
{
	public static void ReadBrushRecord(ReadOnlySpan<byte> data, ref RecordBase[] records)
	{
		int offset = 0;

		uint index = MemoryMarshal.Read<uint>(data.Slice(offset, 4));
		offset += 20;

		BrushRecord record = new BrushRecord(data.Slice(offset, 24));

		records[index] = record;
	}
}
