using System.Drawing.Imaging;
using System.IO;
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics
{
    public partial class Graphics2DModel
    {
        /// <summary>A drawing of one layer showing the image at its pixel size (as FromSnapshot shows a screenshot).</summary>
        public static Graphics2DModel FromImage(string name, string filePath, System.Drawing.Image image, Visualization2DOptions visualization2DOptions)
        {
            byte[] pngBytes;
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                pngBytes = stream.ToArray();
            }

            return CreateGraphicsModel(name, filePath, visualization2DOptions, (modelKey, drawingKey) =>
            {
                var imageKit = new ImageKit()
                    .SetData(pngBytes)
                    .SetSize((uint)image.Width, (uint)image.Height)
                    .SetFormat(HPS.Image.Format.Png);

                modelKey.GetPortfolioControl().ShowTop(out PortfolioKey defaultPortfolioKeyTop);
                ImageUtilities.InsertImageToSegmentKey(imageKit, drawingKey, ZetaLongPaths.ZlpPathHelper.GetFileNameWithoutExtension(filePath), defaultPortfolioKeyTop);
            });
        }
    }
}
