using System.Drawing;
using System.Threading.Tasks;
using HPS;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.ExtendedHPS;
using Xunit;

namespace SpinFire.Tests.Visualize
{
    public class SceneBuilderTests
    {
        [Fact]
        public void LineDrawnThroughTheBuilderIsReachableFromTheCanvasWindow()
        {
            var canvas = HpsCanvasFactory.Create();
            var view = new ModelView("Sheet1");
            canvas.AttachViewAsLayout(view.ViewModel);
            var layer = new LayerNode(view, "Layer0");
            var builder = new HpsSceneBuilder(layer, new StyleOptions());

            builder.EmitGeometry(ShapeKind.Point, Matrix3x3F.Identity, Color.Red);
            builder.FillPolygon(new[] { new Point2F(0, 0), new Point2F(10, 0), new Point2F(10, 5) });

            Assert.Equal("Sheet1", view.UserLabel);
            Assert.Equal(view.Model, canvas.GetFrontView().GetAttachedModel());
            Assert.Equal(1UL, canvas.GetWindowKey().Find(Search.Type.Line, Search.Space.SubsegmentsAndIncludes, out SearchResults found));
            var it = found.GetIterator();
            new LineKey(it.GetItem()).ShowPoints(out HPS.Point[] points);
            Assert.Equal(new[] { new HPS.Point(0, 0, 0), new HPS.Point(10, 0, 0), new HPS.Point(10, 5, 0) }, points);

            var segment = it.GetItem().Owner();
            Assert.StartsWith("Line-Solid-", segment.Name());
            segment.GetMaterialMappingControl().ShowLineColor(out _, out RGBAColor color, out _);
            Assert.Equal(new RGBAColor(1, 0, 0, 1), color);
            segment.GetVisibilityControl().ShowFaces(out bool faces);
            Assert.False(faces);
        }

        [Fact]
        public void SameStyleAndMatrixReusesTheSegmentAnotherMatrixGetsItsOwn()
        {
            var view = new ModelView("Sheet1");
            var layer = new LayerNode(view, "Layer0");
            var builder = new HpsSceneBuilder(layer, new StyleOptions());
            var moved = new Matrix3x3F(1, 0, 0, 0, 1, 0, 5, 5, 1);

            builder.EmitGeometry(ShapeKind.Point, Matrix3x3F.Identity, Color.Blue);
            builder.EmitGeometry(ShapeKind.Point, Matrix3x3F.Identity, Color.Blue);
            Assert.Equal(1UL, layer.Segment.ShowSubsegments());
            builder.EmitGeometry(ShapeKind.Point, moved, Color.Blue);
            Assert.Equal(2UL, layer.Segment.ShowSubsegments(out SegmentKey[] segments));
            Assert.True(segments[1].ShowModellingMatrix(out MatrixKit matrix));
            Assert.Equal(new HPS.Point(6, 7, 3), matrix.Transform(new HPS.Point(1, 2, 3)));
        }

        [Fact]
        public void Shell3DUnderAMoveGetsOneSegmentWithThatMatrix()
        {
            var view = new ModelView("Sheet1");
            var layer = new LayerNode(view, "Layer0");
            var builder = new HpsSceneBuilder(layer, new StyleOptions());
            var moved = new Matrix3x3F(1, 0, 0, 0, 1, 0, 5, 5, 1);

            // Run apart, so a builder that never settles on a segment fails instead of hanging.
            Assert.True(Task.Run(() => builder.EmitGeometry(ShapeKind.Polygon, moved, Color.Blue)).Wait(10000));

            Assert.Equal(1UL, layer.Segment.ShowSubsegments(out SegmentKey[] parents));
            Assert.Equal(1UL, parents[0].ShowSubsegments(out SegmentKey[] shells));
            Assert.True(shells[0].ShowModellingMatrix(out MatrixKit matrix));
            Assert.Equal(new HPS.Point(6, 7, 3), matrix.Transform(new HPS.Point(1, 2, 3)));
        }

        [Fact]
        public void SolidHatchKeepsOnlyThePiecesInsideTheOutline()
        {
            var view = new ModelView("Sheet1");
            var layer = new LayerNode(view, "Layer0");
            var builder = new HpsSceneBuilder(layer, new StyleOptions());
            builder.EmitGeometry(ShapeKind.Text, Matrix3x3F.Identity, Color.Black);
            // A U shape: each horizontal hatch line through the two arms is cut in two.
            var outline = new[] { new Point2F(0, 0), new Point2F(6, 0), new Point2F(6, 4), new Point2F(4, 4), new Point2F(4, 1), new Point2F(2, 1), new Point2F(2, 4), new Point2F(0, 4) };

            builder.DrawSegments(outline, outline.Length, 0f, 2f, true, 0.25f);

            var hatch = layer.Segment.ShowSubsegments(out SegmentKey[] segments) == 1 ? segments[0] : null;
            Assert.Equal(3UL, hatch.Find(Search.Type.Line, Search.Space.SegmentOnly, out SearchResults lines));
            var it = lines.GetIterator();
            new LineKey(it.GetItem()).ShowPoints(out HPS.Point[] first);
            Assert.Equal(new[] { new HPS.Point(0, 0.5f, 0), new HPS.Point(6, 0.5f, 0) }, first);
            it.Next();
            new LineKey(it.GetItem()).ShowPoints(out HPS.Point[] leftArm);
            Assert.Equal(new[] { new HPS.Point(0, 2.5f, 0), new HPS.Point(2, 2.5f, 0) }, leftArm);
        }
    }
}
