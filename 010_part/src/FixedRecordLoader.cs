/*
 * Reads a slot index from the first 4 bytes and stores a StyleRecord parsed from the following 12
 * bytes at that slot in records.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal static class FixedRecordLoader
{
	public static void ReadFixedRecord(ReadOnlySpan<byte> data, ref RecordBase[] records)
	{
		int offset = 0;

		uint index = MemoryMarshal.Read<uint>(data.Slice(offset, 4));
		offset += 4;

		StyleRecord record = new StyleRecord(data.Slice(offset, 12));

		records[index] = record;
	}
}
