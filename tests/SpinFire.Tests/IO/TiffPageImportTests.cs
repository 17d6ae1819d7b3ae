using System.IO;
using BitMiracle.LibTiff.Classic;
using SpinFire.Graphics.Managers;
using Xunit;

namespace SpinFire.Tests.IO
{
    public class TiffPageImportTests
    {
        // A one-page TIFF: an RGB image, or a bilevel one (1 bit per pixel).
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ATiffPageIsReadByTheProgramsOwnTiffReaderIntoATexturedModel(bool bilevel)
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
                var row = new byte[bilevel ? 1 : 24];
                tiff.WriteScanline(row, 0);
                tiff.WriteScanline(row, 1);
            }

            // As TIFFImportModel reads each page (its ImportModel base loads WPF types, so not through it here).
            bool read = ExchangeUtilities.ReadTIFF2DOutputEx(null, 0, path, null, out var output, out var message);
            bool beyondLastPage = ExchangeUtilities.ReadTIFF2DOutputEx(null, 1, path, null, out _, out var beyondMessage);
            File.Delete(path);

            Assert.True(read, message);
            Assert.Same(output.Model, output.View.GetAttachedModel());
            output.Model.GetSegmentKey().GetPortfolioControl().ShowTop(out var portfolio);
            Assert.True(portfolio.ShowAllTextureDefinitions(out var textures));
            Assert.Single(textures);
            Assert.False(beyondLastPage);
            Assert.Equal("Invalid TIFF drawing index.", beyondMessage);
        }

        // An RGB page exactly two 2048-pixel tiles wide (two pixels high): its last tile is a full one.
        [Fact]
        public void ATiffPageTwoTilesWideIsReadIntoTwoTiles()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif");
            using (Tiff tiff = Tiff.Open(path, "w"))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, 4096);
                tiff.SetField(TiffTag.IMAGELENGTH, 2);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, 3);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
                tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                tiff.SetField(TiffTag.ROWSPERSTRIP, 2);
                var row = new byte[4096 * 3];
                tiff.WriteScanline(row, 0);
                tiff.WriteScanline(row, 1);
            }

            bool read = ExchangeUtilities.ReadTIFF2DOutputEx(null, 0, path, null, out var output, out var message);
            File.Delete(path);

            Assert.True(read, message);
            output.Model.GetSegmentKey().GetPortfolioControl().ShowTop(out var portfolio);
            Assert.True(portfolio.ShowAllTextureDefinitions(out var textures));
            Assert.Equal(2, textures.Length);
        }
    }
}
