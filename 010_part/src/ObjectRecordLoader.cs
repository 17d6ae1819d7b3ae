/*
 * Stores an object at the slot named by the first 4 bytes and picks its type by payload length,
 * which is size minus that 4-byte index. Payloads of up to 320 bytes become an ImageInfo and
 * longer ones an ImageRecord. For example, size 96 gives 92 bytes and an ImageInfo, while size 400
 * gives 396 bytes and an ImageRecord.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal static class ObjectRecordLoader
{
	private const int InlineRecordLimit = 320;

	public static void ReadObjectRecord(int size, ReadOnlySpan<byte> data, ref RecordBase[] records)
	{
		int offset = 0;

		uint index = MemoryMarshal.Read<uint>(data.Slice(offset, 4));
		offset += 4;

		int length = size - 4;

		records[index] = length <= InlineRecordLimit ? new ImageInfo(data.Slice(offset, length)) : new ImageRecord(data.Slice(offset, length));
	}

	public enum RecordKind : int
	{
		Record0 = 0x00,
		Record1 = 0x01,
		Record2 = 0x02,
		Record77 = 0x4D,
		Record128 = 0x80,
		Record129 = 0x81,
		Record130 = 0x82,
		Record134 = 0x86,
		Record136 = 0x88,
		Record161 = 0xA1,
		Record162 = 0xA2,
		Record163 = 0xA3,
		Record177 = 0xB1,
		Record178 = 0xB2,
		Record186 = 0xBA,
		Record204 = 0xCC,
		Record222 = 0xDE,
		Record238 = 0xEE,
		Record255 = 0xFF
	}
}
