/*
 * Wraps an ImageInfo built from the first 92 bytes of the span; any further bytes are ignored.
 */
using System;
using System.Drawing.Text;
using System.Drawing.Imaging;

internal class ImageInfoHolder
{
	private readonly ImageInfo info;

	public ImageInfo Info
	{
		get { return info; }
	}

	public ImageInfoHolder(ReadOnlySpan<byte> data)
	{
		this.info = new ImageInfo(data.Slice(0, 92));
	}
}
