/*
 * Parses a fixed-layout descriptor into read-only properties: a size, a scale, a weight, style
 * flags, a charset and a name of up to 32 UTF-16 characters starting at offset 28.
 */
using System;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

internal class ImageInfo : RecordBase
{
	private readonly int length;
	private readonly float scale;
	private readonly bool isBold;
	private readonly bool isItalic;
	private readonly bool isUnderline;
	private readonly bool isStrikeout;
	private readonly byte charset;
	private readonly string faceName;

	public int Length
	{
		get { return length; }
	}
	public float Scale
	{
		get { return scale; }
	}
	public bool IsBold
	{
		get { return isBold; }
	}
	public bool IsItalic
	{
		get { return isItalic; }
	}
	public bool IsUnderline
	{
		get { return isUnderline; }
	}
	public bool IsStrikeout
	{
		get { return isStrikeout; }
	}
	public byte Charset
	{
		get { return charset; }
	}
	public string FaceName
	{
		get { return faceName; }
	}

	public ImageInfo(ReadOnlySpan<byte> data)
	{
		int offset = 0;

		length = MemoryMarshal.Read<int>(data.Slice(offset, 4));
		offset += 4;

		// Length is never zero or negative afterwards in the usual case: -120 becomes 120 and 0
		// becomes 100.
		if (length < 0)
			length = length * -1;
		else if (length == 0)
			length = 100;

		offset += 4;

		offset += 4;

		// The stored integer is in tenths, so 125 gives a scale of 12.5.
		scale = MemoryMarshal.Read<int>(data.Slice(offset, 4)) / 10.0f;
		offset += 4;

		int weight = MemoryMarshal.Read<int>(data.Slice(offset, 4));
		// A weight of 700 or more counts as bold; 400 gives false.
		isBold = weight >= 700;
		offset += 4;

		// Only a byte of exactly 1 sets each of these flags; any other value reads as false.
		isItalic = data[offset] == 1;
		offset += 1;

		isUnderline = data[offset] == 1;
		offset += 1;

		isStrikeout = data[offset] == 1;
		offset += 1;

		charset = data[offset];
		offset += 1;

		offset += 1;
		offset += 1;
		offset += 2;

		// Trailing NUL characters are trimmed, so a short name padded with zeros comes back
		// without them.
		faceName = Encoding.Unicode.GetString(data.Slice(offset, 64).ToArray()).TrimEnd('\0');
	}
}
