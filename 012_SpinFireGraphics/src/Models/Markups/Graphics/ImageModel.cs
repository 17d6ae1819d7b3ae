/*
 * Places an image in its own subsegment of the markup item segment. Each InsertImage overload
 * deletes any earlier subsegment, builds a new one and hands the image to ImageUtilities with the
 * shell bounds. One overload first reads the image from a zip archive and returns its kit.
 * Visibility and Dispose act on that subsegment, so an InsertImage call must come first.
 */
using HPS;
using SpinFire.Graphics.Utilities;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using Image = System.Drawing.Image;
using Point = HPS.Point;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class ImageModel : MarkupGraphicItemModel
    {
        #region Properties

        private SegmentKey _segment;

        private readonly GraphicsModel _graphicsModel;
        #endregion
        #region Public Members

        public void InsertImage(ImageKit imageKit, string guid, Point[] shellBounds)
        {
            _segment?.Delete();
            _segment = MarkupItemSegment.Subsegment();
            ImageUtilities.InsertImageToSegmentKey(imageKit, _segment, guid, _graphicsModel.StyleManager.PortfolioKey, shellBounds);
        }

        public void InsertImage(string guid, Point[] shellBounds)
        {
            _segment?.Delete();
            _segment = MarkupItemSegment.Subsegment();
            ImageUtilities.InsertImageToSegmentKey(_segment, guid, shellBounds);
        }

        public ImageKit InsertImage(string filePath, string guid, string zipPath, Point[] shellBounds)
        {
            _segment?.Delete();
            _segment = MarkupItemSegment.Subsegment();
            // The entry is decoded and saved again as PNG bytes; if the entry is missing, GetEntry
            // returns null and the call throws.
            using (var archive = ZipFile.Open(filePath, ZipArchiveMode.Read))
            {
                var image = Image.FromStream(archive.GetEntry(zipPath).Open());
                var imageStream = new MemoryStream();
                image.Save(imageStream, ImageFormat.Png);
                var imageData = imageStream.ToArray();

                var imageKit = new ImageKit();
                imageKit.SetData(imageData);
                // The kit is marked as 500 by 500, whatever the image's real size.
                imageKit.SetSize(500, 500);
                imageKit.SetFormat(HPS.Image.Format.Png);
                ImageUtilities.InsertImageToSegmentKey(imageKit, _segment, guid, _graphicsModel.StyleManager.PortfolioKey, shellBounds);
                // The returned kit is converted to RGBA after its PNG data has been inserted.
                imageKit.Convert(HPS.Image.Format.RGBA);
                return imageKit;
            }
        }

        #endregion

        #region Virtual Members

        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {

        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Only face visibility is toggled, on the current image subsegment.
        /// </summary>
        protected override void SetVisible(bool isVisible)
        {
            _segment.GetVisibilityControl().SetFaces(isVisible);
        }

        #endregion

        #region IDisposable Interface

        public override void Dispose()
        {
            _segment.Delete();
            base.Dispose();
        }

        #endregion

        public ImageModel(GraphicsModel graphicsModel, SegmentKey markupSegment) : base(markupSegment)
        {
            // Turns off selectability for everything under the markup segment, so no part of the
            // image can be selected.
            MarkupItemSegment.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
            _graphicsModel = graphicsModel;
        }
    }
}
