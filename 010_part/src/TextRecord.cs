/*
 * Reads a point, a character count and a text offset, then decodes charCount * charSize bytes of
 * UTF-16 text found at the adjusted offset.
 */
using System;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

internal class TextRecord
{
	private readonly Int32Point location;
	private readonly string text;

	public Int32Point Location
	{
		get { return this.location; }
	}
	public string Text
	{
		get { return this.text; }
	}

	public TextRecord(ReadOnlySpan<byte> data, uint recordOffset, uint charSize)
	{
		int offset = 0;

		this.location = new Int32Point(data.Slice(0, 8));
		offset += 8;

		uint charCount = MemoryMarshal.Read<uint>(data.Slice(offset, 4));
		offset += 4;

		uint textOffset = MemoryMarshal.Read<uint>(data.Slice(offset, 4));

		// The offset is rounded down to a multiple of charSize * 8, made relative by subtracting
		// recordOffset, then moved 4 bytes on. For example, 70 with charSize 2 and recordOffset 40
		// gives 64, then 24, then 28.
		textOffset -= textOffset % (charSize * 8);
		textOffset -= recordOffset;
		textOffset += 4;

		this.text = Encoding.Unicode.GetString(data.Slice((int) textOffset, (int) (charCount * charSize)).ToArray());
	}
}
