using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

using SpinFire.LinearAlgebra.Primitives;
using BitMiracle.LibTiff.Classic;

/// <summary>
/// This class provides the functionality for converting a TIFF image to a set of
/// drawing tiles.
/// </summary>
internal partial class TiffDrawingConverter : HpsSceneBuilder
{
	/// <summary>
	/// Upper bound in pixels for each side of an output tile; the tile counts, remainders and point
	/// offsets below are all multiples of it.
	/// </summary>
	private const int MaxTileSize = 2048;
	private const PointOrder DefaultLOD = PointOrder.Level1;

	private readonly CapStyle colorSetting;

	public TiffDrawingConverter(LayerNode drawing, StyleOptions options) : base(drawing, options)
	{
	}

	/// <summary>
	/// Allocates a System.Drawing.Bitmap, returns null if unsuccessful.
	/// </summary>
	private static Bitmap CreateBitmap(int width, int height, PixelFormat format)
	{
		// Any exception from the Bitmap constructor, such as for a size GDI+ cannot allocate,
		// becomes null; every caller checks for null.
		Bitmap bitmap;

		try
		{
			bitmap = new Bitmap(width, height, format);
		}
		catch
		{
			return null;
		}

		return bitmap;
	}

	/// <summary>
	/// Retrieves a particular tag's value from the specified Tiff object.
	/// </summary>
	/// <param name="handle">Tiff object</param>
	/// <param name="tag">Tag to retrieve data from</param>
	/// <param name="result">Tag value, set if successful</param>
	/// <returns>True if the tag's value was successfully retrieved</returns>
	private static bool TryGetTagValue(Tiff handle, TiffTag tag, out int result)
	{
		result = 0;

		var field = handle.GetField(tag);
		// A tag that is absent or has an empty value array counts as missing.
		var fieldValid = (field != null) && field.Any();

		switch (tag)
		{
			case TiffTag.IMAGEWIDTH:
			case TiffTag.IMAGELENGTH:
			case TiffTag.PHOTOMETRIC:
			{
				if (!fieldValid)
				{
					return false;
				}

				result = field[0].ToInt();
				return true;
			}

			case TiffTag.BITSPERSAMPLE:
			case TiffTag.SAMPLESPERPIXEL:
			{
				// TIFF defines 1 as the default for both tags, so these two never report failure.
				result = fieldValid ? field[0].ToShort() : 1;
				return true;
			}

			case TiffTag.TILEWIDTH:
			case TiffTag.TILELENGTH:
			{
				if (!fieldValid)
				{
					return false;
				}

				result = field[0].ToInt();
				return true;
			}
		}

		// Tags not listed above are not supported and always report failure.
		return false;
	}

	/// <summary>
	/// A side of 5000 gives 3 tiles with a remainder of 904. A side of 4096 gives 2 tiles with a
	/// remainder of 2048, and a side of 2048 or less gives 1 tile that is the whole side. The
	/// remainder is always the size of the last tile.
	/// </summary>
	private static void GetImageDimensions(int origWidth, int origHeight, 
		out int widthInTiles, 
		out int heightInTiles, 
		out int remainderWidth, 
		out int remainderHeight)
	{
		// * ASSUMPTION *
		// We are going to assume we only need to break down images which are larger than 2048 either horizontally or vertically.
		// Images which are 'smaller' or equal are imported into one tile.

		widthInTiles = 1;
		heightInTiles = 1;

		if (origWidth > MaxTileSize)
		{
			widthInTiles = origWidth / MaxTileSize;
			remainderWidth = origWidth % MaxTileSize;

			if (remainderWidth > 0)
			{
				widthInTiles++;
			}
			else
			{
				// An exact multiple leaves no partial tile, so the last tile is a full one.
				remainderWidth = MaxTileSize;
			}
		}
		else
		{
			remainderWidth = origWidth;
		}

		if (origHeight > MaxTileSize)
		{
			heightInTiles = origHeight / MaxTileSize;
			remainderHeight = origHeight % MaxTileSize;

			if (remainderHeight > 0)
			{
				heightInTiles++;
			}
			else
			{
				remainderHeight = MaxTileSize;
			}
		}
		else
		{
			remainderHeight = origHeight;
		}
	}

	private static void GetBitmapDimensions(int row, 
		int col, 
		int widthInTiles, 
		int heightInTiles, 
		int remainderWidth, 
		int remainderHeight,
		out int width, 
		out int height, 
		out bool lastCol)
	{
		// The first index is compared with widthInTiles and the second with heightInTiles; callers
		// pass the column first.
		bool hRem = row == widthInTiles - 1;
		lastCol = (col == heightInTiles - 1);

		// Only the last column and the last row take remainder sizes. For 5000x3000, the tile in
		// the last column of the first row is 904x2048.
		if ((remainderWidth > 0) || (remainderHeight > 0))
		{
			if (hRem || lastCol)
			{
				if (hRem && lastCol)
				{
					width = remainderWidth;
					height = remainderHeight;
				}
				else if (hRem)
				{
					width = remainderWidth;
					height = MaxTileSize;
				}
				else
				{
					width = MaxTileSize;
					height = remainderHeight;
				}

				return;
			}
		}
		
		width = MaxTileSize;
		height = MaxTileSize;
	}

	/// <summary>
	/// Get the 2D coordinates of points of the bounding box of this image/tile.
	/// </summary>
	private static Point2F[] CalculatePoints(int row, 
		int col, 
		int width, 
		int height,
		bool lastCol, 
		int remainderHeight)
	{
		// The first index is the tile column, and lastCol marks the bottom tile row. Y decreases
		// for each row further down.
		int u = row * MaxTileSize;
		int v;
		int vertAdjust = MaxTileSize;

		if (lastCol)
		{
			v = -((col - 1) * MaxTileSize) - height;
		}
		else
		{
			v = -(col * MaxTileSize);
		}

		// Callers pass the full image height as remainderHeight. For a height of 3000, row 0 gets
		// v = 952 and spans 952..3000, and the 952-high last row gets v = 0. The image therefore
		// lies between y = 0 and its height, with its first row on top.
		v += remainderHeight - vertAdjust;

		var result = new Point2F[4];

		result[0] = new Point2F(u, v);
		result[1] = new Point2F(u + width, v);
		result[2] = new Point2F(u + width, v + height);
		result[3] = new Point2F(u, v + height);

		return result;
	}

	/// <summary>
	/// Handle the case of a bilevel scanline TIFF image. The image is converted into a 1-bit per pixel,
	/// a.k.a. Format1bppIndexed image.
	/// </summary>
	/// <param name="hTiff">The handle to the TIFF directory.</param>
	/// <param name="width">The width of the TIFF image.</param>
	/// <param name="height">the height of the TIFF image.</param>
	/// <returns>The System.Drawing.Bitmap object representing the converted TIFF image.
	/// null pointer is returned if the TIFF image could not be converted.</returns>
	private static Bitmap ReadPalettizedScanlineImage(Tiff hTiff, ref int width, int height)
	{
		int photometric;
		// Only MINISBLACK and MINISWHITE images are accepted here; any other photometric value
		// returns null.
		if (!TryGetTagValue(hTiff, TiffTag.PHOTOMETRIC, out photometric))
		{
			return null;
		}

		var tiffPhotometric = ((Photometric)photometric);

		if ((tiffPhotometric != Photometric.MINISBLACK) && 
			(tiffPhotometric != Photometric.MINISWHITE))
		{
			return null;
		}

		// Width is passed by ref, so the caller continues with the widened value (1001 becomes
		// 1004). Its tiling then also covers the padding columns.
		int remainder = width % 4;

		if (remainder > 0)
		{
			// Round up to the nearest 4 in order for the image stride to be dword aligned
			width += 4 - remainder;
		}

		var outputImage = CreateBitmap(width, height, PixelFormat.Format1bppIndexed);

		if (outputImage == null)
		{
			return null;
		}

		// Create the image by 'complementing' the color palette for white-is-zero images.
		bool complementColors = (tiffPhotometric == Photometric.MINISWHITE);

		// Palette returns a copy, so the edited copy has to be assigned back before it takes
		// effect.
		var newPalette = outputImage.Palette;
		// With MINISWHITE a 0 bit means white, so the two entries swap.
		newPalette.Entries[0] = complementColors ? Color.White : Color.Black;
		newPalette.Entries[1] = complementColors ? Color.Black : Color.White;
		outputImage.Palette = newPalette;

		// One scanline buffer is reused for every row.
		var buffer = new byte[hTiff.ScanlineSize()];

		for (int i = 0; i < height; i++)
		{
			var bitmapRect = new Rectangle(0, i, width, 1);

			// Locking one row at a time makes Scan0 the start of row i.
			BitmapData bufferData = outputImage.LockBits(bitmapRect, ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);

			// Rows are read in increasing order, which compressed strips require.
			hTiff.ReadScanline(buffer, i);

			Marshal.Copy(buffer, 0, bufferData.Scan0, buffer.Length);

			outputImage.UnlockBits(bufferData);
		}

		return outputImage;
	}

	/// <summary>
	/// Handle the case of a bilevel tiled TIFF image. The image is converted into an 8-bit
	/// black and white Format8bppIndexed image.
	/// </summary>
	/// <param name="hTiff">The handle to the TIFF directory.</param>
	/// <param name="width">The width of the TIFF image.</param>
	/// <param name="height">the height of the TIFF image.</param>
	/// <returns>The System.Drawing.Bitmap object representing the converted TIFF image.
	/// null pointer is returned if the TIFF image could not be converted.</returns>
	private static Bitmap ReadPalettizedTiledImage(Tiff hTiff, 
		ref int width, 
		int height)
	{
		int tilePixelWidth;
		int tilePixelHeight;

		if (!TryGetTagValue(hTiff, TiffTag.TILEWIDTH, out tilePixelWidth) || 
			!TryGetTagValue(hTiff, TiffTag.TILELENGTH, out tilePixelHeight))
		{
			return null;
		}

		// sourceData and buffer each hold one whole tile, so a tile whose pixel count does not fit
		// in an int is rejected.
		if ((tilePixelWidth <= 0) || (tilePixelHeight <= 0) || 
			((long)tilePixelWidth * tilePixelHeight > int.MaxValue))
		{
			return null;
		}

		// Number of padding columns added on the right. A width of 1001 is padded to 1004, giving
		// an offset of 3.
		int xTileOffset = 0;

		// We need to round up to the nearest 4 - (4 bytes = 1 32-bit DWORD) so that the pixel image is DWORD aligned
		// for the Bitmap data format.

		// TIFF requires that tile dimensions be a multiple of 16. Since we want the output image 
		// to be in a DWORD aligned format, we oversize the image width such that it is a multiple of 4.
		int remainder = width % 4;

		if (remainder > 0)
		{
			int originalWidth = width;

			width += 4 - remainder;
			xTileOffset = width - originalWidth;
		}

		var outputImage = CreateBitmap(width, height, PixelFormat.Format8bppIndexed);
    
		if (outputImage == null)
		{
			return null;
		}

		// Configure a black and white pallette for this image
		var outputPalette = outputImage.Palette;
		// Only entries 0 and 255 are set, because the loops below write only those two values.
		var entries = outputPalette.Entries;

		entries[0] = Color.FromArgb(0, 0, 0);
		// 0xFFFFFFFF is opaque white.
		entries[255] = Color.FromArgb(unchecked((int)0xFFFFFFFF));

		outputImage.Palette = outputPalette;

		// Tiles are counted over the padded width. A width of 1004 with 256-pixel tiles gives 3
		// full tiles and a 236-wide one, 4 in total.
		int numHorzTiles = width / tilePixelWidth;
		int numVertTiles = height / tilePixelHeight;

		int horzRemainder = width % tilePixelWidth;

		if (horzRemainder > 0)
		{
			numHorzTiles++;
		}

		int vertRemainder = height % tilePixelHeight;

		if (vertRemainder > 0)
		{
			numVertTiles++;
		}

		var sourceData = new int[tilePixelWidth * tilePixelHeight];
		// Rows in buffer are always tilePixelWidth apart, even for partial tiles.
		var buffer = new byte[tilePixelWidth * tilePixelHeight];
    
		/*
		* The output width is a multiple of 4 in order to produce a DWORD aligned output image.
		* As such, on the last tile of each row we write xTileOffset extra bytes with white set to 255. 
		*/
		for (int yTile = 0; yTile < numVertTiles; yTile++)
		{
			for (int xTile = 0; xTile < numHorzTiles; xTile++)
			{
				bool atLastHorzTile = (xTile == (numHorzTiles - 1));
				bool atLastVertTile = (yTile == (numVertTiles - 1));

				// Figure out the current tile's width & height
				int currTileWidth = tilePixelWidth;
				int currTileHeight = tilePixelHeight;

				if ((horzRemainder > 0) && atLastHorzTile)
				{
					// Handle horizontal partial tiles
					currTileWidth = horzRemainder;
				}

				if ((vertRemainder > 0) && atLastVertTile)
				{
					// Handle vertical partial tiles
					currTileHeight = vertRemainder;
				}

				// The locked rectangle is clipped to the current tile size so that edge tiles stay
				// inside the bitmap.
				var bitmapRect = new Rectangle(xTile * tilePixelWidth, yTile * tilePixelHeight, currTileWidth, currTileHeight);

				BitmapData bufferData = outputImage.LockBits(bitmapRect, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

				// Read the image tile into sourceData as packed RGBA values.
				hTiff.ReadRGBATile(xTile * tilePixelWidth, yTile * tilePixelHeight, sourceData);

				// Copy the source data into the destination
				// array, and determine if each pixel is black, or white.
				// The RGBA tile has a lower-left origin, so the Y axis is inverted.

				// If there are end-of-row padding pixels, fill those in with white values.
    
				int count = currTileWidth;

				// Padding columns on the last tile are not taken from the source; they are filled
				// with white below.
				if (atLastHorzTile)
				{
					count -= xTileOffset;
				}

				for (int y = 0; y < currTileHeight; y++)
				{
					// The RGBA raster is stored bottom row first, so output row y comes from
					// source row tilePixelHeight - 1 - y.
					int sourceIdx = (tilePixelHeight - y - 1) * tilePixelWidth;      
					int destIdx = y * tilePixelWidth;

					for (int pixCount = 0; pixCount < count; pixCount++)
					{
						int currentSourceIdx = sourceIdx + pixCount;
						int currentDestIdx = destIdx + pixCount;

						// The low byte of a packed RGBA value is red. A bilevel pixel has equal
						// channels, so testing red alone is enough.
						if ((sourceData[currentSourceIdx] & 0xFF) == 0)
						{
							// No color - set to black.
							buffer[currentDestIdx] = 0;
						}
						else
						{
							// Some color - set to white.
							buffer[currentDestIdx] = 255;
						}
					}
    
					// Fix up end of line - images are stored DWORD-aligned	
					if (atLastHorzTile)
					{  
						for (int pixCount = 0; pixCount < xTileOffset; pixCount++)
						{
							int currDestIdx = destIdx + count + pixCount;
							buffer[currDestIdx] = 255;            
						}
					}
				} // for vertPixCount
    
				// Copy the whole contents over to the outputImage, 8 bits per pixel, 
				// so copy by length of currTileWidth.
				for (int yOutput = 0; yOutput < currTileHeight; yOutput++)
				{
					// Width is a multiple of 4, so the 8bpp stride equals width and yOutput *
					// width lands on the right row.
					Marshal.Copy(buffer, yOutput * tilePixelWidth, bufferData.Scan0 + (yOutput * width), currTileWidth);
				}

				// Finally, unlock the output image at this tile's memory address
				outputImage.UnlockBits(bufferData);

			} // for horzTileCount
		} // for vertTileCount

		return outputImage;
	}

	/// <summary>
	/// Handle the case of a 24-bit TIFF image of R,G,B dimensions.
	/// </summary>
	/// <param name="hTiff">The handle to the TIFF directory.</param>
	/// <param name="width">The width of the TIFF image.</param>
	/// <param name="height">the height of the TIFF image.</param>
	/// <returns>The System.Drawing.Bitmap object representing the converted TIFF image.
	/// null pointer is returned if the TIFF image could not be converted.</returns>
	private static Bitmap Read24BitImage(Tiff hTiff, int width, int height)
	{
		// sourceData holds width * height ints and buffer holds width * 3 bytes, so both products
		// must fit in an int.
		if ((width <= 0) || (height <= 0) || 
			((long)width * height > int.MaxValue) || 
			((long)width * 3 > int.MaxValue))
		{
			return null;
		}

		// Allocate an output image with the number of rows and columns mapping the whole output image.
		Bitmap outputImage = CreateBitmap(width, height, PixelFormat.Format24bppRgb);

		if (outputImage == null)
		{
			return null;
		}

		var sourceData = new int[width * height];

		// Read the whole TIFF image
		if (hTiff.ReadRGBAImage(width, height, sourceData))
		{
			var buffer = new byte[width * 3];

			for (int row = 0; row < height; row++)
			{
				// The RGBA raster has a lower-left origin, so the Y axis is inverted.
				var bitmapRect = new Rectangle(0, row, width, 1);
				BitmapData bufferData = outputImage.LockBits(bitmapRect, ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);

				// The raster is bottom-up, so output row 0 comes from the last source row.
				int sourceIdx = (height - row - 1) * width;      

				for (int pixCount = 0; pixCount < width; pixCount++)
				{
					int currentSourceIdx = sourceIdx + pixCount;
					int currentDestIdx = pixCount * 3;

					// Alpha is always 255, so extract R G B Only from source
					buffer[currentDestIdx + 0] = (byte)(sourceData[currentSourceIdx] >> 16 & 0xFF);
					buffer[currentDestIdx + 1] = (byte)(sourceData[currentSourceIdx] >> 8 & 0xFF);
					buffer[currentDestIdx + 2] = (byte)(sourceData[currentSourceIdx] >> 0 & 0xFF);
				}

				// Only one row is locked, so exactly width * 3 bytes are copied to it.
				Marshal.Copy(buffer, 0, bufferData.Scan0, buffer.Length);

				outputImage.UnlockBits(bufferData);
			}
		}
		else
		{
			outputImage.Dispose();
			return null;
		}

		return outputImage;
	}

	/// <summary>
	/// Pull image data out of a bilevel tiff and store it as luminance tiles.
	/// </summary>
	private bool SaveImageTile(Tiff tiff, LayerNode drawing, int u, int v)
	{
		// From here on u is the padded width that the reader returned.
		Bitmap outputImage = tiff.IsTiled() ? ReadPalettizedTiledImage(tiff, ref u, v) : ReadPalettizedScanlineImage(tiff, ref u, 
			v);

		if (outputImage == null)
		{
			return false;
		}

		int widthInTiles;
		int heightInTiles;
		int remainderWidth;
		int remainderHeight;

		GetImageDimensions(u, v, out widthInTiles, out heightInTiles, out remainderWidth, out remainderHeight);

		for (int row = 0; row < heightInTiles; row++)
		{
			for (int col = 0; col < widthInTiles; col++)
			{
				int tileWidth;
				int tileHeight;
				bool atLastCol;

				// The column goes first because GetBitmapDimensions compares its first index with
				// widthInTiles.
				GetBitmapDimensions(col, row, widthInTiles, heightInTiles, remainderWidth, remainderHeight, out tileWidth, 
					out tileHeight, out atLastCol);
				
				int startX = col * MaxTileSize;
				int startY = row * MaxTileSize;

				// Iterate through the output image in (potentially) MaxTileSize by MaxTileSize pixel tiles.
				// We do this to create tiles, which are at most 2048x2048 pixels in size, in order not to exceed the maximum
				// texture size & not waste (a lot) of video memory.
				var drawingRect = new Rectangle(startX, startY, tileWidth, tileHeight);

				// Locking as Format24bppRgb gives 3 bytes per pixel regardless of the bitmap's own
				// format; only the first byte of each pixel is tested.
				BitmapData tileData = outputImage.LockBits(drawingRect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

				int pixelIdx = 0;
				const int bpp = 3;

				int stride = tileWidth * bpp;
				var outputData = new byte[stride];
				var destBytes = new byte[tileWidth * tileHeight];

				for (int hTile = 0; hTile < tileHeight; hTile++)
				{
					Marshal.Copy(tileData.Scan0 + (hTile * stride), outputData, 0, stride);

					int bufferIdx = 0;

					while (bufferIdx < stride)
					{
						// Each pixel becomes a single luminance byte, 0 or 255, so destBytes holds
						// exactly tileWidth * tileHeight bytes.
						if (outputData[bufferIdx] == 0)
						{
							destBytes[pixelIdx] = 0;
						}
						else
						{
							destBytes[pixelIdx] = 255;
						}

						pixelIdx++;
						bufferIdx += bpp;
					}
				}

				// Done writing out the pixel buffer, we can unlock the Bitmap temp. data.
				outputImage.UnlockBits(tileData);

				var tilePoints = CalculatePoints(col, row, tileWidth, tileHeight, atLastCol, v);

				DrawImage(drawing, tileWidth, tileHeight, destBytes, tilePoints, DefaultLOD, colorSetting, 
					255);
			}
		}
		
		outputImage.Dispose();
		return true;
	}

	/// <summary>
	/// Pull RGB image data out of a tiff and store it as compressed color tiles.
	/// </summary>
	private bool SaveImageScanline(Tiff tiff, LayerNode drawing, int u, int v)
	{
		Bitmap outputImage = Read24BitImage(tiff, u, v);

		if (outputImage == null)
		{
			return false;
		}

		int widthInTiles;
		int heightInTiles;
		int remainderWidth;
		int remainderHeight;

		GetImageDimensions(u, v, out widthInTiles, out heightInTiles, out remainderWidth, out remainderHeight);

		for (int row = 0; row < heightInTiles; row++)
		{
			for (int col = 0; col < widthInTiles; col++)
			{
				int tileWidth;
				int tileHeight;
				bool atLastCol;

				GetBitmapDimensions(col, row, widthInTiles, heightInTiles, remainderWidth, remainderHeight, out tileWidth, 
					out tileHeight, out atLastCol);

				int startX = col * MaxTileSize;
				int startY = row * MaxTileSize;

				// Iterate through the output image in (potentially) MaxTileSize by MaxTileSize pixel tiles.
				// We do this to create tiles, which are at most 2048x2048 pixels in size, in order not to exceed the maximum
				// texture size & not waste (a lot) of video memory.
				var drawingRect = new Rectangle(startX, startY, tileWidth, tileHeight);
				// Each tile is copied into a bitmap of its own so that DrawImage receives only
				// that tile's pixels.
				var tileImage = new Bitmap(tileWidth, tileHeight, PixelFormat.Format24bppRgb);

				using (Graphics g = Graphics.FromImage(tileImage))
				{
					// This overload draws only the drawingRect part of the source at 0,0, at pixel
					// scale.
					g.DrawImage(outputImage, 0, 0, drawingRect, GraphicsUnit.Pixel);

					var tilePoints = CalculatePoints(col, row, tileWidth, tileHeight, atLastCol, v);

					DrawImage(
						drawing, 
						tileImage, 
						tilePoints, 
						ImageKind.Bgr, 
						DefaultLOD, 
						false, 
						colorSetting, 
						255);
					
					tileImage.Dispose();
				}
			}
		}

		outputImage.Dispose();
		return true;
	}

	/// <summary>
	/// Converts the current TIFF directory into tiles which are added to the specified drawing.
	/// </summary>
	/// <param name="hTiff">The input TIFF image.</param>
	/// <param name="drawing">The drawing layer receiving the tiles.</param>
	/// <returns>true if the conversion was successful; otherwise false.</returns>
	public bool ImportDrawing(Tiff hTiff, LayerNode drawing)
	{
		int u;
		int v;

		if (!TryGetTagValue(hTiff, TiffTag.IMAGEWIDTH, out u) || 
			!TryGetTagValue(hTiff, TiffTag.IMAGELENGTH, out v))
		{
			return false;
		}

		// Zero or negative sizes are rejected before any allocation or tile arithmetic.
		if ((u <= 0) || (v <= 0))
		{
			return false;
		}

		int bitsPerSample;
		int samplesPerPixel;
		
		if (!TryGetTagValue(hTiff, TiffTag.BITSPERSAMPLE, out bitsPerSample) || 
			!TryGetTagValue(hTiff, TiffTag.SAMPLESPERPIXEL, out samplesPerPixel))
		{
			return false;
		}

		// Only one-sample, one-bit images take the bilevel path. All other layouts are decoded
		// through the RGBA reader as 24-bit color.
		if ((samplesPerPixel == 1) && (bitsPerSample == 1))
		{
			// Save as an alpha mask
			if (!SaveImageTile(hTiff, drawing, u, v))
			{
				return false;
			}
		}
		else
		{
			if (!SaveImageScanline(hTiff, drawing, u, v))
			{
				return false;
			}
		}

		return true;
	}

}
