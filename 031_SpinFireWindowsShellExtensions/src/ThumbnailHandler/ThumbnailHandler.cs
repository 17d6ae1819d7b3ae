using SharpShell.Attributes;
using SharpShell.SharpThumbnailHandler;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SpinFire.WindowsShellExtensions.Utilities;
using System.IO.Compression;

namespace SpinFire.WindowsShellExtensions.ThumbnailHandler
{
    /// <summary>
    /// The <see cref="ThumbnailHandler" /> class extracts and displays thumbnails for supported files.
    /// </summary>
    /// <seealso cref="SharpThumbnailHandler" />
    [ComVisible(true), Guid("FC54D2D8-43A1-436C-94C7-C50294A0B45C")]
    [COMServerAssociation(AssociationType.ClassOfExtension, ".ACT3D", ".3D")]
    [DisplayName("SpinFire Thumbnail Handler")]
    public class ThumbnailHandler : SharpThumbnailHandler
    {
        /// <summary>
        /// Built only when a file has no usable thumbnail, so the icon resource is never read for
        /// files that do.
        /// </summary>
        private readonly Lazy<Bitmap> DefaultImage;

        /// <summary>
        /// This method extracts the thumbnail from the supported file, sizes it down to the specified size, and returns it.
        /// </summary>
        protected override Bitmap GetThumbnailImage(uint width)
        {
            var thumbnailSize = (int)width;

            StreamReader stream = null;

            try
            {
                // The reader is used only to reach the underlying stream and dispose it in the
                // finally block.
                stream = new StreamReader(SelectedItemStream);

                using (var archive = new ZipArchive(stream.BaseStream))
                {
                    // Matches the entry name in any folder of the archive, ignoring case, and
                    // takes the first match.
                    var thumbnailEntry = archive.Entries.FirstOrDefault(a => a.Name.Equals("Thumb.png", StringComparison.InvariantCultureIgnoreCase));

                    if (thumbnailEntry != null)
                    {
                        using (var thumbnailStream = thumbnailEntry.Open())
                        using (var thumbnail = new Bitmap(thumbnailStream))
                        {
                            // Scales to a square of the requested width, so non-square thumbnails are
                            // stretched rather than letterboxed.
                            return new Bitmap(thumbnail, thumbnailSize, thumbnailSize);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a file that is not a zip archive, is logged and the default
                // image is returned instead.
                LogError("An exception occurred while retrieving the image.", ex);
            }
            finally
            {
                stream?.Dispose();
            }

            // Reached when the archive has no thumbnail entry or reading it failed; the cached
            // icon is copied before scaling.
            return new Bitmap(new Bitmap(DefaultImage.Value), thumbnailSize, thumbnailSize);
        }

        /// <summary>
        /// In our constructor, we'll initialise the default image.
        /// </summary>
        public ThumbnailHandler()
        {
            DefaultImage = new Lazy<Bitmap>(IconBitmapProvider.LoadIconBitmap);
        }
    }
}
