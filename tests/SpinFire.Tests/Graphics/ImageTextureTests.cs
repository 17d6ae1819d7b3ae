using HPS;
using Xunit;
using GraphicsImageUtilities = SpinFire.Graphics.Utilities.ImageUtilities;

namespace SpinFire.Tests.Graphics
{
    public class ImageTextureTests
    {
        [Fact]
        public void ReusedTextureWithoutBoundsIsDrawnAtTheImageSize()
        {
            var segment = Database.CreateRootSegment();
            segment.GetPortfolioControl().Push(Database.CreatePortfolio());
            var imageKit = new ImageKit();
            imageKit.SetSize(4, 3);
            imageKit.SetFormat(HPS.Image.Format.RGBA);
            imageKit.SetData(new byte[48]);
            GraphicsImageUtilities.InsertImageToSegmentKey(imageKit, segment, "Logo");

            GraphicsImageUtilities.InsertImageToSegmentKey(segment, "Logo");

            segment.ShowSubsegments(out SegmentKey[] drawn);
            drawn[1].Find(Search.Type.Shell, Search.Space.SegmentOnly, out SearchResults found);
            new ShellKey(found.GetIterator().GetItem()).ShowPoints(out HPS.Point[] points);
            Assert.Equal(new[] { new HPS.Point(0, 0, 0), new HPS.Point(4, 0, 0), new HPS.Point(4, 3, 0), new HPS.Point(0, 3, 0) }, points);
        }
    }
}
