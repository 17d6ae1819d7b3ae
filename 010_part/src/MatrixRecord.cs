/*
 * Reinterprets the span as floats and copies the first six, in order, into M11, M12, M21, M22,
 * OffsetX and OffsetY. A span shorter than 24 bytes makes the indexing throw. Any further floats
 * are ignored, and trailing bytes that do not fill a whole float are dropped by the cast.
 */
using System;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

internal class MatrixRecord
{
	private readonly float m11;
	private readonly float m12;
	private readonly float m21;
	private readonly float m22;
	private readonly float offsetX;
	private readonly float offsetY;

	public float M11
	{
		get { return this.m11; }
	}
	public float M12
	{
		get { return this.m12; }
	}
	public float M21
	{
		get { return this.m21; }
	}
	public float M22
	{
		get { return this.m22; }
	}
	public float OffsetX
	{
		get { return this.offsetX; }
	}
	public float OffsetY
	{
		get { return this.offsetY; }
	}

	public MatrixRecord(ReadOnlySpan<byte> data)
	{
		ReadOnlySpan<float> values = MemoryMarshal.Cast<byte, float>(data);

		this.m11 = values[0];
		this.m12 = values[1];
		this.m21 = values[2];
		this.m22 = values[3];
		this.offsetX = values[4];
		this.offsetY = values[5];
	}
}
