/*
 * Sets the records slot named by the first 4 bytes of data to null.
 */
using System;
using System.Runtime.InteropServices;

internal static class SlotClearer
{
	public static void ClearSlot(ReadOnlySpan<byte> data, ref RecordBase[] records)
	{
		uint index = MemoryMarshal.Read<uint>(data);

		records[index] = null;
	}
}
