/*
 * Converts images between the WPF imaging types (BitmapSource, BitmapImage, WriteableBitmap) and
 * GDI+ Bitmap, saves a Bitmap to disk in a format chosen by its file extension, and scales or
 * frames a Bitmap onto a new canvas. Most conversions encode the image into an in-memory PNG or
 * JPEG stream and decode it again; LoadBitmap goes through a GDI bitmap handle instead. The
 * helpers share no state and can be called in any order. ExportBitmap is the only one that writes
 * files or creates directories, and it writes long paths through a per-user temporary directory.
 */
using NPOI.Util;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZetaLongPaths;
using SpinFire.IO.Utilities;
using BitmapImage = System.Windows.Media.Imaging.BitmapImage;
using WriteableBitmap = System.Windows.Media.Imaging.WriteableBitmap;
using System.Threading;
using System.Windows.Threading;

namespace SpinFire.Common.Utilities
{
    public static class ImageUtilities
    {
        /// <summary>
        /// Copies the source's pixels into the target, clamped to the target's size and centred
        /// vertically. When dispatcher is true and the target has a dispatcher, the write is queued
        /// at Background priority; otherwise it runs on the calling thread.
        /// </summary>
        public static void CopyBitmap(BitmapSource source, WriteableBitmap target, bool dispatcher)
        {
            var width = source.PixelWidth;
            var height = source.PixelHeight;
            // This is the number of bytes per row, with bits per pixel rounded up to whole bytes.
            // For example, width 100 at 32 bpp gives 100*4 = 400, and at 24 bpp (24+7)/8 = 3 gives
            // 300.
            var stride = width * ((source.Format.BitsPerPixel + 7) / 8);
           
            var bits = new byte[height * stride];
            // Pixels are read here on the caller's thread, so the queued delegate uses only this
            // byte array and never touches the source.
            source.CopyPixels(bits, stride, 0);
            
            if(dispatcher && target.Dispatcher != null)
            {
                target.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Threading.ThreadStart(delegate
                {
                    // target.Height and target.Width are WPF sizes in device-independent units,
                    // not PixelHeight and PixelWidth. For example, Height 600 and a 400-row source
                    // give yDiff 200 and a top offset of 100.
                    var yDiff = target.Height - height;
                    var sd = width > target.Width ? (int)target.Width : width;
                    // The copied block uses the clamped width and clamped height, and is centred
                    // vertically when the target is taller than the source.
                    var rect1 = new Int32Rect(0, (int)((yDiff >= 0 ? yDiff : 0) / 2), sd, height > target.Height ? (int)target.Height : height);
                    // Any exception from WritePixels is caught and discarded, so the caller gets
                    // no signal that the write failed.
                    try
                    {
                        target.WritePixels(rect1, bits, stride, 0);
                    }
                    catch (Exception ex)
                    {

                    }
                }));
            } else
            {
                // This branch does the same clamping and centring as the queued one but runs
                // synchronously, so the caller needs access to the target's dispatcher thread.
                var yDiff = target.Height - height;
                var sd = width > target.Width ? (int)target.Width : width;
                var rect = new Int32Rect(0, (int)((yDiff >= 0 ? yDiff : 0) / 2), sd, height > target.Height ? (int)target.Height : height);
                try
                {
                    target.WritePixels(rect, bits, stride, 0);
                }
                catch(Exception ex)
                {

                }
            }
        }
        /// <summary>
        /// The stream is rewound so decoding starts at byte 0. OnLoad decodes every pixel during
        /// EndInit, so the stream is no longer needed once this method returns.
        /// </summary>
        public static BitmapImage CreateBitmapImageFromMemoryStream(MemoryStream memoryStream)
        {
            var result = new BitmapImage();
            memoryStream.Position = 0;

            result.BeginInit();
            result.StreamSource = memoryStream;
            result.CacheOption = BitmapCacheOption.OnLoad;
            result.EndInit();

            return result;
        }
        /// <summary>
        /// Saves the bitmap in the format matched exactly and case-sensitively by the path's
        /// extension. It returns false and writes nothing for any other extension, such as ".jpg"
        /// or ".PNG". A long path is written first under a temporary "Images" directory and then
        /// copied to the real path.
        /// </summary>
        public static bool ExportBitmap(Bitmap bitmap, string saveFilePath, bool checkDirectoryPath = false)
        {
            var extension = ZlpPathHelper.GetExtension(saveFilePath);

            // This sets the DPI on the caller's own bitmap, so the 300 dpi setting stays after the
            // call.
            bitmap.SetResolution(300f, 300f);
            string longPathZippedDir = null;
            string longPathZippedSaveFile = null;

            // For a long path, the staging file keeps only the file name, placed inside the
            // per-user temporary directory.
            if (ZlpIOHelper.IsPathLong(saveFilePath))
            {
                longPathZippedDir = AppInfo.GetUserTempDataDirectory("Images", true);
                if (!ZlpIOHelper.DirectoryExists(longPathZippedDir))
                {
                    ZlpIOHelper.CreateDirectory(longPathZippedDir);
                }
                longPathZippedSaveFile = ZlpPathHelper.Combine(longPathZippedDir,
                    ZlpPathHelper.GetFileNameFromFilePath(saveFilePath));
            }

            var dirPath = ZlpPathHelper.GetDirectoryPathNameFromFilePath(saveFilePath);
            var dirExisted = true;
            // With checkDirectoryPath, a missing target directory is created here and remembered,
            // so the finally block can remove it again if nothing was saved.
            if (checkDirectoryPath && !ZlpIOHelper.DirectoryExists(dirPath))
            {
                dirExisted = false;
                ZlpIOHelper.CreateDirectory(dirPath);
            }

            var saved = true;

            try
            {

                if (extension.Equals(".bmp"))
                {
                    bitmap.Save(longPathZippedSaveFile ?? saveFilePath, ImageFormat.Bmp);
                }
                else if (extension.Equals(".emf"))
                {
                    bitmap.Save(longPathZippedSaveFile ?? saveFilePath, ImageFormat.Emf);
                }
                else if (extension.Equals(".exif"))
                {
                    bitmap.Save(longPathZippedSaveFile ?? saveFilePath, ImageFormat.Exif);
                }
                else if (extension.Equals(".gif"))
                {
                    bitmap.Save(longPathZippedSaveFile ?? saveFilePath, ImageFormat.Gif);
                }
                else if (extension.Equals(".jpeg"))
                {
                    // The JPEG and PNG branches pass an explicit encoder and the parameters that
                    // ImageCodecUtilities builds from 100L. The other branches use the plain
                    // format overload.
                    bitmap.Save(longPathZippedSaveFile ?? saveFilePath, ImageCodecUtilities.GetEncoder(ImageFormat.Jpeg), ImageCodecUtilities.GetEncoderParameters(100L));
                }
                else if (extension.Equals(".png"))
                {
                    bitmap.Save(longPathZippedSaveFile ?? saveFilePath, ImageCodecUtilities.GetEncoder(ImageFormat.Png), ImageCodecUtilities.GetEncoderParameters(100L));
                }
                else if (extension.Equals(".tiff"))
                {
                    bitmap.Save(longPathZippedSaveFile ?? saveFilePath, ImageFormat.Tiff);
                }
                else if (extension.Equals(".wmf"))
                {
                    bitmap.Save(longPathZippedSaveFile ?? saveFilePath, ImageFormat.Wmf);
                }
                else
                {
                    saved = false;
                }

                // copy file to long path if it's not supported
                if (longPathZippedSaveFile != null && ZlpIOHelper.FileExists(longPathZippedSaveFile))
                {
                    // Copies the staged file to the long target path with overwriting turned off.
                    ZlpIOHelper.CopyFile(longPathZippedSaveFile, saveFilePath, false);
                }

                return saved;
            }
            finally
            {
                //Delete Zipped Directory
                DirectoryUtilities.Delete(longPathZippedDir);

                // A directory is removed only if this call created it and the extension was not
                // handled. If Save throws, saved is still true, so a newly created directory is
                // kept.
                if (!saved && checkDirectoryPath && !dirExisted)
                {
                    //Delete Directory
                    DirectoryUtilities.Delete(dirPath);
                }
            }
        }
        /// <summary>
        /// The source is encoded as JPEG and decoded into a GDI+ Bitmap. The result therefore
        /// carries JPEG compression and has no alpha channel.
        /// </summary>
        public static Bitmap GetBitmapFromBitmapSource(System.Windows.Media.Imaging.BitmapSource bitmapSource)
        {
            var stride = bitmapSource.PixelWidth * ((bitmapSource.Format.BitsPerPixel + 7) / 8);

            var bits = new byte[bitmapSource.PixelHeight * stride];
            bitmapSource.CopyPixels(bits, stride, 0);
            using (MemoryStream outStream = new MemoryStream())
            {
                var enc = new JpegBitmapEncoder();
                enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmapSource, null, null, null));
                enc.Save(outStream);
                // The decoded image is copied so the returned Bitmap does not depend on the
                // stream disposed when the using block ends.
                using (var decoded = new Bitmap(outStream))
                {
                    return new Bitmap(decoded);
                }
            }
        }

        /// <summary>
        /// This works like GetBitmapFromBitmapSource but goes through PNG, so the pixels stay
        /// lossless and keep their alpha.
        /// </summary>
        public static Bitmap ToBitmap(this BitmapImage bitmapImage)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                var enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);

                using (var decoded = new Bitmap(outStream))
                {
                    // The copy detaches the result from outStream, because a GDI+ Bitmap decoded
                    // from a stream needs that stream to stay open.
                    return new Bitmap(decoded);
                }
            }
        }

        /// <summary>
        /// Encodes the bitmap to PNG in memory and decodes it with OnLoad, so the stream can be
        /// disposed on return. Freeze makes the result read-only and usable from threads other than
        /// the one that created it.
        /// </summary>
        public static BitmapImage ToBitmapImage(this Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {

                bitmap.Save(memory, ImageFormat.Png);
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();
                bitmapimage.Freeze();
                return bitmapimage;
            }
        }

        /// <summary>
        /// Returns the image's bytes encoded as PNG, whatever format the image was loaded from.
        /// </summary>
        public static byte[] GetImageBytesArray(System.Drawing.Image image)
        {
            using (var mem = new MemoryStream())
            {
                image.Save(mem, ImageFormat.Png);
                return mem.ToArray();
            }
        }

        /// <summary>
        /// GetHbitmap creates a GDI handle that the caller owns. The finally block deletes it even
        /// when the conversion throws, and the returned BitmapSource does not depend on that
        /// handle.
        /// </summary>
        public static BitmapSource LoadBitmap(Bitmap source)
        {
            IntPtr ip = source.GetHbitmap();
            BitmapSource bs = null;
            try
            {
                bs = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip, IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                Controls.PInvoke.NativeMethods.DeleteObject(ip);
            }
            return bs;
        }

        /// <summary>
        /// Draws the bitmap onto a new canvas of exactly newSize. With keepAspect it scales by the
        /// smaller ratio and centres the image, leaving transparent margins; otherwise it stretches
        /// the image to fill the canvas.
        /// </summary>
        public static Bitmap ResizeBitmap(Bitmap bitmap, System.Drawing.Size newSize, bool keepAspect = false)
        {
            var scaledBitmap = new Bitmap(newSize.Width, newSize.Height);
            using (Graphics g = Graphics.FromImage(scaledBitmap))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;

                if (keepAspect)
                {
                    float widthRatio = newSize.Width / (float)bitmap.Width;
                    float heightRatio = newSize.Height / (float)bitmap.Height;
                    // Example: fitting 400x200 into 100x100 gives widthRatio 0.25 and heightRatio
                    // 0.5. The scale is 0.25, so a 100x50 image is drawn at (0,25).
                    float scaleRatio = heightRatio < widthRatio ? heightRatio : widthRatio;
                    int scaledWidth = (int)(bitmap.Width * scaleRatio);
                    int scaledHeight = (int)(bitmap.Height * scaleRatio);
                    int posX = (newSize.Width - scaledWidth) / 2;
                    int posY = (newSize.Height - scaledHeight) / 2;

                    g.DrawImage(bitmap, posX, posY, scaledWidth, scaledHeight);
                }
                else
                {
                    g.DrawImage(bitmap, new Rectangle(0, 0, newSize.Width, newSize.Height));
                }
            }
            return scaledBitmap;
        }

        /// <summary>
        /// Fits and centres the image like ResizeBitmap with keepAspect, but shrinks both drawn
        /// sides by four times spacing.
        /// </summary>
        public static Bitmap ResizeImageProportional(Bitmap imgToResize, System.Drawing.Size size, int spacing = 0)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;
            float widthRatio = size.Width / (float)sourceWidth;
            float heightRatio = size.Height / (float)sourceHeight;
            float scaleRatio = heightRatio < widthRatio ? heightRatio : widthRatio;
            // Example: fitting 400x200 into 100x100 with spacing 5 gives scale 0.25. The drawn
            // size is 100-20 = 80 by 50-20 = 30, placed at (10,35).
            int scaledWidth = (int)(sourceWidth * scaleRatio - (spacing * 4));
            int scaledHeight = (int)(sourceHeight * scaleRatio - (spacing * 4));
            int posX = (size.Width - scaledWidth) / 2;
            int posY = (size.Height - scaledHeight) / 2;

            //Create a new image with the target dimensions
            Bitmap b = new Bitmap(size.Width, size.Height);

            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = InterpolationMode.High;

            //Draw the original image into the new image position
            g.DrawImage(imgToResize, posX, posY, scaledWidth, scaledHeight);

            //Cleanup
            g.Dispose();

            return b;
        }
        //draws the image as a centered jumbo icon inside a border
        public static Bitmap ResizeJumbo(Bitmap imgToResize, System.Drawing.Size size, int spacing = 0)
        {
            // jumbo icon's width and height
            int imgWidth = 80;
            // The image is always drawn at 80x80, whatever its own size or the canvas size. The
            // size and spacing arguments affect only its placement and the frame.
            int imgHeight = 80;

            
            // Centres the 80x80 square on the canvas. A canvas smaller than 80 gives a negative
            // offset, for example width 60 gives posX -10, and the image is clipped.
            int posX = (size.Width - imgWidth) / 2;
            int posY = (size.Height - imgHeight) / 2;

            //Create a new image with the target dimensions
            Bitmap b = new Bitmap(size.Width, size.Height);

            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = InterpolationMode.High;

            //draw border
            PointF[] edges =
            {

                new PointF(spacing, size.Height - spacing),
                new PointF(spacing, spacing),
                new PointF(size.Width - spacing, spacing),
            };
            // The top and left edges are drawn in silver and the bottom and right edges in gray,
            // forming a frame inset by spacing pixels from the canvas edge.
            g.DrawLines(Pens.Silver, edges);
            PointF[] edge2 =
            {
                new PointF(size.Width - spacing, spacing),
                new PointF(size.Width - spacing, size.Height - spacing),
                new PointF(spacing, size.Height - spacing),
            };
            g.DrawLines(Pens.Gray, edge2);

            //Draw the original image into the new image position
            g.DrawImage(imgToResize, posX, posY, imgWidth, imgHeight);

            //Cleanup
            g.Dispose();

            return b;
        }
    }
}
