/*
 * Reads a slot index from the first 4 bytes and stores a PenRecord parsed from the next 16 bytes
 * at that slot in records.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal static class PenRecordLoader
{
	public static void ReadPenRecord(ReadOnlySpan<byte> data, ref RecordBase[] records)
	{
		int offset = 0;

		uint index = MemoryMarshal.Read<uint>(data.Slice(offset, 4));
		offset += 4;

		PenRecord record = new PenRecord(data.Slice(offset, 16));

		records[index] = record;
	}
}
