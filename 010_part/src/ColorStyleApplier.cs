/*
 * Applies a 4-byte style key from the data to the render context. Keys below 0x80000000 are
 * indexes into the records table, and the chosen record is handed to context.aa. Keys from that
 * value upward pick a fixed fill color, set on context.ax, or a fixed border color, set on
 * context.ay.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal static class ColorStyleApplier
{
	public static void ApplyColorStyle(ReadOnlySpan<byte> data, RenderContext context, RecordBase[] records)
	{
		int offset = 0;
		uint key = MemoryMarshal.Read<uint>(data.Slice(offset, 4));

		// Example: key 3 passes records[3], while key 0x80000002 falls through to the switch and
		// sets a gray of 128. A low key past the end of records throws.
		if(key < (uint)ColorStyleKey.FillWhite)
		{
			context.aa(records[key]);
			return;
		}

		ColorStyleKey style = (ColorStyleKey) key;

		// Keys without a case here, including the values named Unused and 0x80000009, leave the
		// context unchanged.
		switch (style)
		{
			case ColorStyleKey.FillWhite:
				{
					context.ax = Color.White;
					break;
				}
			case ColorStyleKey.FillSilver:
				{
					context.ax = Color.FromArgb(192, 192, 192);
					break;
				}
			case ColorStyleKey.FillGray:
				{
					context.ax = Color.FromArgb(128, 128, 128);
					break;
				}
			case ColorStyleKey.FillDarkGray:
				{
					context.ax = Color.FromArgb(64, 64, 64);
					break;
				}
			case ColorStyleKey.FillBlack:
				{
					context.ax = Color.Black;
					break;
				}
			case ColorStyleKey.FillClear:
				{
					// Null leaves no fill color at all, unlike the named colors above.
					context.ax = null;
					break;
				}
			case ColorStyleKey.BorderWhite:
				{
					context.ay = Color.White;
					break;
				}
			case ColorStyleKey.BorderBlack:
				{
					context.ay = Color.Black;
					break;
				}
			case ColorStyleKey.BorderClear:
				{
					context.ay = null;
					break;
				}
		}
	}

	public enum ColorStyleKey : uint
	{
		FillWhite = 0x80000000,
		FillSilver = 0x80000001,
		FillGray = 0x80000002,
		FillDarkGray = 0x80000003,
		FillBlack = 0x80000004,
		FillClear = 0x80000005,
		BorderWhite = 0x80000006,
		BorderBlack = 0x80000007,
		BorderClear = 0x80000008,
		Unused10 = 0x8000000A,
		Unused11 = 0x8000000B,
		Unused12 = 0x8000000C,
		Unused13 = 0x8000000D,
		Unused14 = 0x8000000E,
		Unused15 = 0x8000000F,
		Unused16 = 0x80000010,
		Unused17 = 0x80000011,
		Unused18 = 0x80000012,
		Unused19 = 0x80000013
	}
}
