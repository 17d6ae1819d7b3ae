/*
 * Holds an ImageInfoHolder built from the first 348 bytes, so the span must be at least that long.
 */
using System;
using System.Drawing.Imaging;

internal class ImageRecord : RecordBase
{
	private readonly ImageInfoHolder holder;

	public ImageInfoHolder Holder
	{
		get { return this.holder; }
	}

	public ImageRecord(ReadOnlySpan<byte> data)
	{
		this.holder = new ImageInfoHolder(data.Slice(0, 348));
	}
}
