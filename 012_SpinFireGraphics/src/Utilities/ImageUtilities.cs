namespace SpinFire.Graphics.Utilities
{
    using HPS;
    using SpinFire.LinearAlgebra;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;
    using ZetaLongPaths;

    /// <summary>
    /// A utility class for bitmaps.
    /// </summary>
    public static class ImageUtilities
    {
        /// <summary>
        /// Combines the two bitmaps into one.
        /// </summary>
        /// <param name="bitmap1">The first bitmap.</param>
        /// <param name="bitmap2">The second bitmap.</param>
        /// <param name="backgroundColor">Color of the background.</param>
        /// <returns>The combined bitmap.</returns>
        public static Bitmap CombineBitmaps(Bitmap bitmap1, Bitmap bitmap2, System.Drawing.Color backgroundColor)
        {
            // Checks image sizes
            if (bitmap1.Width != bitmap2.Width || bitmap1.Height != bitmap2.Height)
            {
                // The bitmaps must be the same size, because pixels are paired by identical byte
                // offsets.
                return null;
            }

            backgroundColor = System.Drawing.Color.FromArgb(backgroundColor.ToArgb());
            var bitmapWidth = bitmap1.Width;
            var bitmapHeight = bitmap1.Height;
            Bitmap combinedBitmap = new Bitmap(bitmapWidth, bitmapHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

            System.Drawing.Rectangle bitmapBoundingBox = new System.Drawing.Rectangle(0, 0, bitmapWidth, bitmapHeight);

            try
            {
                BitmapData firstBitmapData = bitmap1.LockBits(bitmapBoundingBox, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                IntPtr firstBitmapPtr = firstBitmapData.Scan0;

                BitmapData secondBitmapData = bitmap2.LockBits(bitmapBoundingBox, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                IntPtr secondBitmapPtr = secondBitmapData.Scan0;

                BitmapData combinedBitmapData = combinedBitmap.LockBits(bitmapBoundingBox, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                IntPtr combinedBitmapPtr = combinedBitmapData.Scan0;

                // All three bitmaps are locked as 32bpp with the same size, so one stride-based
                // byte count covers each buffer. For example, a width of 100 gives a stride of
                // 400, so a height of 50 gives 20000 bytes.
                int bytes = Math.Abs(firstBitmapData.Stride) * bitmapHeight;

                byte[] firstBitmapBytes = new byte[bytes];
                Marshal.Copy(firstBitmapPtr, firstBitmapBytes, 0, bytes);

                byte[] secondBitmapBytes = new byte[bytes];
                Marshal.Copy(secondBitmapPtr, secondBitmapBytes, 0, bytes);

                byte[] combinedBitmapBytes = new byte[bytes];
                Marshal.Copy(combinedBitmapPtr, combinedBitmapBytes, 0, bytes);

                Parallel.For(0, bitmapHeight, (y) =>
                {

                    // The row offset uses width*4 bytes per row, which equals the stride for 32bpp
                    // data. Each row writes a disjoint range, so Parallel.For does not race
                    // between rows.
                    int currentLine = y * bitmapWidth;
                    for (int x = 0; x < bitmapWidth; x++)
                    {
                        int index = (currentLine + x) * 4;

                        // Bytes are stored in B,G,R,X order, so indexes +2, +1 and +0 are red,
                        // green and blue. Alpha is forced to 255 so the pixel compares equal to an
                        // opaque background colour.
                        Color firstPixel = Color.FromArgb(255, firstBitmapBytes[index + 2], firstBitmapBytes[index + 1], firstBitmapBytes[index]);
                        Color secondPixel = Color.FromArgb(255, secondBitmapBytes[index + 2], secondBitmapBytes[index + 1], secondBitmapBytes[index]);

                        // Background shows only where both images have background. A pixel drawn
                        // in just one image is copied from that image.
                        if (firstPixel == backgroundColor && secondPixel == backgroundColor)
                        {
                            combinedBitmapBytes[index] = backgroundColor.B;
                            combinedBitmapBytes[index + 1] = backgroundColor.G;
                            combinedBitmapBytes[index + 2] = backgroundColor.R;
                        }
                        else if (firstPixel != backgroundColor && secondPixel == backgroundColor)
                        {
                            combinedBitmapBytes[index] = firstBitmapBytes[index];
                            combinedBitmapBytes[index + 1] = firstBitmapBytes[index + 1];
                            combinedBitmapBytes[index + 2] = firstBitmapBytes[index + 2];
                        }
                        else if (firstPixel == backgroundColor && secondPixel != backgroundColor)
                        {
                            combinedBitmapBytes[index] = secondBitmapBytes[index];
                            combinedBitmapBytes[index + 1] = secondBitmapBytes[index + 1];
                            combinedBitmapBytes[index + 2] = secondBitmapBytes[index + 2];
                        }
                        else
                        {
                            // Where both images are drawn, the channels are averaged. For example,
                            // 200 and 100 give (300 >> 1) = 150. The sum is computed as an int, so
                            // it cannot overflow a byte before the shift.
                            combinedBitmapBytes[index] = (byte)((firstBitmapBytes[index] + secondBitmapBytes[index]) >> 1);
                            combinedBitmapBytes[index + 1] = (byte)((firstBitmapBytes[index + 1] + secondBitmapBytes[index + 1]) >> 1);
                            combinedBitmapBytes[index + 2] = (byte)((firstBitmapBytes[index + 2] + secondBitmapBytes[index + 2]) >> 1);
                        }

                        combinedBitmapBytes[index + 3] = 255;
                    }
                });

                // The merged bytes are copied back before the buffers are unlocked, since Scan0 is
                // only valid while locked.
                Marshal.Copy(combinedBitmapBytes, 0, combinedBitmapPtr, bytes);
                bitmap1.UnlockBits(firstBitmapData);
                bitmap2.UnlockBits(secondBitmapData);
                combinedBitmap.UnlockBits(combinedBitmapData);
            }
            catch
            {
                // Any failure returns null, the same result as a size mismatch, so callers cannot
                // tell the two cases apart.
                return null;
            }

            return combinedBitmap;
        }

        /// <summary>
        /// Inserts the <see cref="Bitmap"/> to the <see cref="SegmentKey"/>.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="imageSegmentKey">The segment key.</param>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="portfolioKey">The portfolio key.</param>
        /// <param name="bounds">The bounding points of the shell.</param>
        /// <param name="useHighQualityTextureSettings">Whether to use high quality texture settings.</param>
        /// <returns>If the operation succeeded.</returns>
        public static bool InsertBitmapToSegmentKey(Bitmap bitmap, SegmentKey imageSegmentKey, string imageName,
            PortfolioKey portfolioKey, HPS.Point[] bounds, bool useHighQualityTextureSettings = false)
        {
            var bitmapWidth = bitmap.Width;
            var bitmapHeight = bitmap.Height;
            System.Drawing.Rectangle bitmapBoundingBox = new System.Drawing.Rectangle(0, 0, bitmapWidth, bitmapHeight);

            try
            {
                BitmapData imageBitmapData = bitmap.LockBits(bitmapBoundingBox, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                IntPtr imageBitmapPtr = imageBitmapData.Scan0;

                var bytes = Math.Abs(imageBitmapData.Stride) * bitmap.Height;
                byte[] imageBitmapBytes = new byte[bytes];
                Marshal.Copy(imageBitmapPtr, imageBitmapBytes, 0, bytes);

                var hpsImageBytes = new byte[bytes];

                // Flip RGB
                for (var x = 0; x < bitmapHeight; x++)
                {
                    // In this loop x walks rows and y walks columns. The index is (row*width +
                    // column)*4, which relies on the stride equalling width*4 for 32bpp data.
                    var i = x * bitmapWidth;

                    for (var y = 0; y < bitmapWidth; y++)
                    {
                        var index = (i + y) << 2;

                        // GDI+ stores pixels as BGR while the HPS RGBA format expects RGB, so red
                        // and blue are swapped and alpha is set opaque.
                        hpsImageBytes[index] = imageBitmapBytes[index + 2];
                        hpsImageBytes[index + 1] = imageBitmapBytes[index + 1];
                        hpsImageBytes[index + 2] = imageBitmapBytes[index];
                        hpsImageBytes[index + 3] = 255;
                    }
                }

                HPS.ImageKit bitmapKit = new HPS.ImageKit();

                // Sets the bitmap properties
                bitmapKit.SetFormat(HPS.Image.Format.RGBA);
                bitmapKit.SetData(hpsImageBytes);
                bitmapKit.SetCompressionQuality(1f);
                bitmapKit.SetDownSampling(false);
                // The size must match the data length, width*height*4 bytes, for the RGBA format.
                bitmapKit.SetSize((uint)bitmapWidth, (uint)bitmapHeight);

                // The image and texture are defined in the portfolio before the bits are unlocked.
                // An exception here skips UnlockBits and returns false.
                ImageUtilities.InsertImageToSegmentKey(bitmapKit, imageSegmentKey, imageName, portfolioKey, bounds, useHighQualityTextureSettings);

                bitmap.UnlockBits(imageBitmapData);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts the image in the given path to the given segment key.
        /// </summary>
        /// <param name="imageFilePath">The image file path.</param>
        /// <param name="imageSegmentKey">The image segment key.</param>
        /// <param name="imageFormat">The image format.</param>
        /// <param name="portfolioKey">The portfolio key.</param>
        /// <param name="imageWidth">The image width.</param>
        /// <param name="imageHeight">The image height.</param>
        public static void InsertImageToSegmentKey(string imageFilePath, SegmentKey imageSegmentKey, HPS.Image.Format imageFormat, PortfolioKey portfolioKey, out uint imageWidth, out uint imageHeight)
        {
            HPS.Image.ImportOptionsKit importOptionsKit = new HPS.Image.ImportOptionsKit();
            importOptionsKit.SetFormat(imageFormat);

            // The returned size goes to the out parameters so callers can lay out the image at its
            // native pixel size.
            HPS.ImageKit imageKit = HPS.Image.File.Import(imageFilePath, importOptionsKit);
            imageKit.ShowSize(out imageWidth, out imageHeight);

            // Define image
            ImageDefinition imageDefinition = portfolioKey.DefineImage(Guid.NewGuid().ToString(), imageKit);

            // Set texture properties
            var textureOptionsKit = new TextureOptionsKit();
            textureOptionsKit.SetParameterizationSource(Material.Texture.Parameterization.DrawingDimensions);

            var textureKey = $"{ZlpPathHelper.GetFileNameWithoutExtension(imageFilePath)}Texture".ToLower();
            portfolioKey.DefineTexture(textureKey, imageDefinition, textureOptionsKit);

            DrawTextureToSegment(imageSegmentKey, textureKey, imageKit);
        }

        /// <summary>
        /// Inserts the image to the given segment key with the given adjusted image kit.
        /// </summary>
        /// <param name="imageKit">The HPS image kit.</param>
        /// <param name="segmentKey">The create image segment key.</param>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="portfolioKey">The create portfolio key.</param>
        /// <param name="bounds">The bounding points of the shell.</param>
        /// <param name="useHighQualityTextureSettings">Whether to use high quality texture settings.</param>
        public static void InsertImageToSegmentKey(ImageKit imageKit, SegmentKey segmentKey, string imageName,
            PortfolioKey portfolioKey = null, HPS.Point[] bounds = null, bool useHighQualityTextureSettings = false)
        {
            if (portfolioKey == null)
            {
                // Without an explicit portfolio, the top portfolio of the segment is used. The
                // texture must be defined there so the segment can resolve the texture name.
                segmentKey.GetPortfolioControl().ShowTop(out portfolioKey);
            }

            // Define image
            ImageDefinition imageDefinition = portfolioKey.DefineImage(imageName, imageKit);

            // Set texture properties
            var textureOptionsKit = new TextureOptionsKit();
            textureOptionsKit.SetParameterizationSource(Material.Texture.Parameterization.DrawingDimensions);

            if (useHighQualityTextureSettings == true)
            {
                // Set high quality rendering
                textureOptionsKit.SetDecimationFilter(Material.Texture.Decimation.Anisotropic);
                textureOptionsKit.SetInterpolationFilter(Material.Texture.Interpolation.Bilinear);
            }

            // The texture name is the lowercased image name plus "Texture". The overload without
            // an image kit rebuilds this same name to reuse an existing texture, so the two must
            // stay in sync.
            var textureKey = $"{imageName}Texture".ToLower();
            portfolioKey.DefineTexture(textureKey, imageDefinition, textureOptionsKit);

            // A new subsegment is drawn into on each call, so repeated inserts add more shells
            // rather than replacing earlier ones.
            DrawTextureToSegment(segmentKey.Subsegment(), textureKey, imageKit, bounds);
        }

        /// <summary>
        /// Inserts the image to the given segment key.
        /// </summary>
        /// <param name="segmentKey">The create image segment key.</param>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="bounds">The bounding points of the shell.</param>
        public static void InsertImageToSegmentKey(SegmentKey segmentKey, string imageName, HPS.Point[] bounds = null)
        {
            var textureKey = $"{imageName}Texture".ToLower();
            // Nothing is defined here, so a texture with this name must already exist. With bounds
            // null, the image kit that sizes the shell is read back from the segment's top
            // portfolio, where the overload with an image kit defines it by default.
            ImageKit imageKit = null;
            if (bounds == null)
            {
                segmentKey.GetPortfolioControl().ShowTop(out PortfolioKey portfolioKey);
                portfolioKey.ShowImageDefinition(imageName, out ImageDefinition imageDefinition);
                imageDefinition.Show(out imageKit);
            }
            DrawTextureToSegment(segmentKey.Subsegment(), textureKey, imageKit, bounds);
        }

        /// <summary>
        /// Draws the texture to the given segment key.
        /// </summary>
        /// <param name="segmentKey">The segment key.</param>
        /// <param name="textureName">Name of the texture.</param>
        /// <param name="imageKit">The image kit.</param>
        /// <param name="bounds">The bounding points of the shell.</param>
        public static void DrawTextureToSegment(SegmentKey segmentKey, string textureName, ImageKit imageKit = null, HPS.Point[] bounds = null)
        {
            // Default bounds form a rectangle in the z=0 plane with its lower-left corner at the
            // origin, sized in image pixels. For example, a 640x480 image spans (0,0) to
            // (640,480).
            if (bounds == null)
            {
                if (imageKit != null)
                {
                    imageKit.ShowSize(out uint x, out uint y);

                    bounds = new HPS.Point[]
                    {
                        new HPS.Point(0f, 0f, 0f),
                        new HPS.Point(x, 0f, 0f),
                        new HPS.Point(x, y, 0f),
                        new HPS.Point(0f, y, 0f)
                    };
                }
            }

            // Define shell
            var faceList = new int[] { 4, 0, 1, 2, 3 };
            var facePoint = new ulong[] { 0, 1, 2, 3 };
            // Each corner gets two texture coordinates (u, v), mapping the whole texture once
            // across the quad. The 2 passed with them is the number of parameters per vertex.
            var textureMap = new float[]
            {
                0, 0,
                1, 0,
                1, 1,
                0, 1
            };

            ShellKit shellKit = new ShellKit();

            shellKit.SetPoints(bounds);
            shellKit.SetFacelist(faceList);
            shellKit.SetVertexParametersByList(facePoint, textureMap, 2);

            // Insert shell
            segmentKey.InsertShell(shellKit);
            segmentKey.GetMaterialMappingControl().SetFaceTexture(textureName);
        }

        /// <summary>
        /// Resize the image to the given size.
        /// </summary>
        /// <param name="bitmap">The image to resize.</param>
        /// <param name="newSize">The new size.</param>
        /// <returns>The new bitmap.</returns>
        public static Bitmap ResizeBitmap(Bitmap bitmap, System.Drawing.Size newSize)
        {
            Bitmap newBmp = new Bitmap(newSize.Width, newSize.Height);

            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(newBmp))
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                // The source is stretched to the exact target rectangle, so the aspect ratio
                // changes when the sizes differ.
                graphics.DrawImage(bitmap, new System.Drawing.Rectangle(0, 0, newSize.Width, newSize.Height));
            }

            return newBmp;
        }

        /// <summary>
        /// Returns a bitmap image of the desired size from the array of bytes specified.
        /// </summary>
        /// <param name="imageData">The array of bytes containing the bitmap image.</param>
        /// <param name="newSize">The desired size of the return image</param>
        /// <returns>The scaled bitmap image.</returns>
        public static BitmapImage GetScaledBitmapImageFromByteArray(byte[] imageData, System.Drawing.Size newSize)
        {
            System.Drawing.Image image;
            System.Drawing.Bitmap bitmap;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(imageData))
            {
                image = System.Drawing.Image.FromStream(ms);

                // The image is copied into a new Bitmap before its stream is disposed, because GDI+
                // images read from a stream can need that stream later.
                bitmap = new System.Drawing.Bitmap(image);
            }
            var resizedImage = ResizeBitmap(bitmap, newSize);
            using (var memoryStream = new System.IO.MemoryStream())
            {
                resizedImage.Save(memoryStream, ImageFormat.Png);
                // The PNG bytes are read right away because of the OnLoad cache option, so it is
                // fine to dispose the stream once this returns.
                return CreateBitmapImageFromMemoryStream(memoryStream);
            }
        }

        /// <summary>
        /// Creates a bitmap image from the given memory stream
        /// </summary>
        /// <param name="memoryStream">MemoryStream containing the bitmap</param>
        /// <returns>The bitmap image.</returns>
        public static BitmapImage CreateBitmapImageFromMemoryStream(MemoryStream memoryStream)
        {
            BitmapImage bi = new BitmapImage();
            // The stream is rewound, since it may have just been written to and would otherwise be
            // read from its end.
            memoryStream.Position = 0;
            bi.BeginInit();
            bi.StreamSource = memoryStream;
            // OnLoad decodes the whole image during EndInit, so the image does not depend on the
            // stream afterward.
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.EndInit();

            return bi;
        }
    }
}
