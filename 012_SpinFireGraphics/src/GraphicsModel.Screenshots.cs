using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using HPS;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
        /// <summary>The size of the picture saved with a document.</summary>
        public const uint ThumbnailSize = 256;

        private SegmentKey _userCreatedGeometrySegmentKey;
        private SegmentKey _highlightedVerticesKey;
        private SegmentKey _conesSegmentKey;

        /// <summary>The segment that holds the lines and shells scripts add to the document.</summary>
        public SegmentKey UserCreatedGeometrySegmentKey => _userCreatedGeometrySegmentKey ??= ModelSegmentKey.Subsegment("user geometry");

        /// <summary>True while scripts have added geometry to the document.</summary>
        public bool HasUserGeometry => _userCreatedGeometrySegmentKey != null && _userCreatedGeometrySegmentKey.ShowSubsegments() > 0;

        /// <summary>Removes all geometry scripts added, in one sweep of their segment.</summary>
        public void DeleteUserGeometry()
        {
            _userCreatedGeometrySegmentKey?.Delete();
            _userCreatedGeometrySegmentKey = null;
        }

        /// <summary>The style segment by which picked vertices are highlighted.</summary>
        public SegmentKey HighlightedVerticesKey => _highlightedVerticesKey ??= CreateHighlightStyleSegment("highlighted vertices");

        /// <summary>The style segment by which the cones of a picked vertex are highlighted.</summary>
        public SegmentKey ConesSegmentKey => _conesSegmentKey ??= CreateHighlightStyleSegment("cones");

        private SegmentKey CreateHighlightStyleSegment(string name)
        {
            SegmentKey segmentKey = Database.CreateRootSegment();
            segmentKey.SetName(name);
            var color = new RGBAColor(HighlightColor.R / 255f, HighlightColor.G / 255f, HighlightColor.B / 255f, 1f);
            segmentKey.GetMaterialMappingControl().SetMarkerColor(color).SetLineColor(color).SetFaceColor(color);
            segmentKey.GetVisibilityControl().SetMarkers(true);
            return segmentKey;
        }

        /// <summary>The mouse button that selects (and turns the camera) in the document's views.</summary>
        public MouseButtons SelectionTriggerMouseButtons { get; set; } = MouseButtons.ButtonLeft();

        /// <summary>Asks the application to show the context menu of the selected view.</summary>
        public void ShowGraphicsViewContextMenu()
        {
            Events?.PublishOnUIThread(new GraphicsViewSelectedMessage(true));
        }

        /// <summary>
        /// The document drawn off screen at the given size: through the view <see cref="PrepareHPSViewForScreenshot"/>
        /// makes of the given model (the document's own by default), looking through the given camera if any.
        /// </summary>
        public Bitmap GetOffScreenWindowScreenshot(uint width, uint height, CameraKit cameraKit, Model model = null)
        {
            HpsViewModel hpsView = PrepareHPSViewForScreenshot(out LightsModel _, model ?? HPSModel);
            if (cameraKit != null)
                hpsView.GetSegmentKey().SetCamera(cameraKit);
            OffScreenWindowKey offScreenWindowKey = CreateOffScreenWindow(Math.Max(width, 1), Math.Max(height, 1));
            IncludeKey includeKey = offScreenWindowKey.IncludeSegment(hpsView.GetSegmentKey());
            offScreenWindowKey.UpdateWithNotifier(HPS.Window.UpdateType.Complete).Wait();
            offScreenWindowKey.GetWindowOptionsControl().ShowImage(HPS.Image.Format.RGBA, out ImageKit imageKit);
            includeKey.Delete();
            offScreenWindowKey.Delete();
            return ToBitmap(imageKit);
        }

        /// <summary>The document drawn off screen at the given size through the selected view's camera, as PNG data.</summary>
        public MemoryStream GetOffScreenWindowScreenshot(System.Drawing.Size size)
        {
            CameraKit cameraKit = null;
            SelectedGraphicsView?.SegmentKey.ShowCamera(out cameraKit);
            var stream = new MemoryStream();
            using (Bitmap bitmap = GetOffScreenWindowScreenshot((uint)size.Width, (uint)size.Height, cameraKit))
                bitmap.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return stream;
        }

        /// <summary>The document's picture (fitted, without the layout's widgets) at thumbnail size.</summary>
        public virtual BitmapImage GetScreenshotWithoutLayout()
        {
            using (Bitmap bitmap = GetOffScreenWindowScreenshot(ThumbnailSize, ThumbnailSize, null))
                return bitmap.ToBitmapImage();
        }

        /// <summary>The selected view's picture at the given size (the canvas' size when 0).</summary>
        public Bitmap GetWindowImage(int width, int height, bool forceResizeCanvas)
        {
            if (width <= 0 || height <= 0)
            {
                width = ViewControl?.Width ?? 0;
                height = ViewControl?.Height ?? 0;
            }
            CameraKit cameraKit = null;
            SelectedGraphicsView?.SegmentKey.ShowCamera(out cameraKit);
            if (cameraKit != null && !forceResizeCanvas && ViewControl != null && ViewControl.Width > 0 && ViewControl.Height > 0)
            {
                // Without resizing, the picture shows what the canvas shows, only scaled: the field keeps the canvas' aspect.
                cameraKit.ShowField(out float fieldWidth, out float fieldHeight);
                float canvasAspect = ViewControl.Width / (float)ViewControl.Height, imageAspect = width / (float)height;
                if (imageAspect > canvasAspect)
                    cameraKit.SetField(fieldHeight * imageAspect, fieldHeight);
                else
                    cameraKit.SetField(fieldWidth, fieldWidth / imageAspect);
            }
            return GetOffScreenWindowScreenshot((uint)width, (uint)height, cameraKit);
        }

        /// <summary>The selected view's picture at the given size, made off the calling thread.</summary>
        public Task<BitmapImage> GetScreenshotAsync(int width, int height)
        {
            return Task.Run(() =>
            {
                using (Bitmap bitmap = GetWindowImage(width, height, false))
                {
                    BitmapImage bitmapImage = bitmap.ToBitmapImage();
                    bitmapImage.Freeze();
                    return bitmapImage;
                }
            });
        }

        /// <summary>A bitmap of the renderer's image (RGBA rows, top row first).</summary>
        private static Bitmap ToBitmap(ImageKit imageKit)
        {
            imageKit.ShowSize(out uint width, out uint height);
            imageKit.ShowData(out byte[] rgba);
            var bitmap = new Bitmap((int)Math.Max(width, 1), (int)Math.Max(height, 1), PixelFormat.Format32bppArgb);
            if (rgba.Length < width * height * 4)
                return bitmap;
            var bgra = new byte[rgba.Length];
            for (int i = 0; i + 3 < rgba.Length; i += 4)
            {
                bgra[i] = rgba[i + 2];
                bgra[i + 1] = rgba[i + 1];
                bgra[i + 2] = rgba[i];
                bgra[i + 3] = rgba[i + 3];
            }
            BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int row = 0; row < height; row++)
                Marshal.Copy(bgra, row * (int)width * 4, bitmapData.Scan0 + row * bitmapData.Stride, (int)width * 4);
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }
    }
}
