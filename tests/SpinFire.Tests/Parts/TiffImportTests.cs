using System.IO;
using BitMiracle.LibTiff.Classic;
using Xunit;

namespace SpinFire.Tests.Parts
{
    public class TiffImportTests
    {
        // Writes a one-page TIFF: an RGB image, or a bilevel one (1 bit per pixel).
        private static string WriteTiff(bool bilevel)
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif");
            using (Tiff tiff = Tiff.Open(path, "w"))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, 8);
                tiff.SetField(TiffTag.IMAGELENGTH, 2);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, bilevel ? 1 : 3);
                tiff.SetField(TiffTag.BITSPERSAMPLE, bilevel ? 1 : 8);
                tiff.SetField(TiffTag.PHOTOMETRIC, bilevel ? Photometric.MINISBLACK : Photometric.RGB);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.ROWSPERSTRIP, 2);
                byte[] row = new byte[bilevel ? 1 : 24];
                for (int i = 0; i < row.Length; i++) row[i] = (byte)(i * 10);
                tiff.WriteScanline(row, 0);
                tiff.WriteScanline(row, 1);
            }
            return path;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TiffPageBecomesAViewWithATextureTile(bool bilevel)
        {
            string path = WriteTiff(bilevel);
            var options = new StyleOptions();
            Assert.True(TiffImporter.TryOpen(path, options, out var state, out _));
            Assert.True(TiffImporter.ImportLayers(state, options, out var views, out _));
            TiffImporter.Close2(ref state);
            File.Delete(path);

            Assert.Single(views);
            Assert.Single(views[0].Layers);
            Assert.True(views[0].Portfolio.ShowAllTextureDefinitions(out var textures));
            Assert.Single(textures);
        }
    }
}
