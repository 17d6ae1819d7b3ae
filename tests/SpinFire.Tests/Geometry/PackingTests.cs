using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.Geometry.Algorithms.Packing3D.BinPacking;
using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.Geometry
{
    public class PackingTests
    {
        private static MathematicalReferencePart Part(double width, double height, double depth) =>
            new MathematicalReferencePart(new Box3D(Point3D.Origin, new Point3D(width, height, depth)), 0, 0, 0);

        private static Container Box(double width, double height, double depth) =>
            new Container(new[] { Point3D.Origin, new Point3D(width, height, depth) }, 0, 0);

        private static void AssertInsideAndApart(Configuration[] packed, IList<MathematicalReferencePart> parts, Point3D max)
        {
            var boxes = packed.Select(c => c.GetTransformedBounds(parts)).ToArray();
            Assert.All(boxes, b => Assert.True(b.Min.X >= -1e-9 && b.Min.Y >= -1e-9 && b.Min.Z >= -1e-9 &&
                                               b.Max.X <= max.X + 1e-9 && b.Max.Y <= max.Y + 1e-9 && b.Max.Z <= max.Z + 1e-9));
            for (var i = 0; i < packed.Length; i++)
                Assert.False(packed[i].DoesIntersect(packed.Where((_, j) => j != i).ToList(), parts));
        }

        [Fact]
        public void BinPack3DPacksRoundRobinLargestFirstUntilOnePartFitsNowhere()
        {
            var parts = new List<MathematicalReferencePart> { Part(1, 1, 1), Part(2, 1, 1) };

            var code = BinPacking3D.BinPack3D(parts, Box(4, 2, 2), null, CancellationToken.None, out var packed);

            Assert.Equal(PackingResult.Code.Successful, code);
            AssertInsideAndApart(packed, parts, new Point3D(4, 2, 2));
            // Pairs of (2-long, 1-long) go to the snuggest spots five times, filling 15 of the 16
            // unit cells; the next 2-long part fits nowhere, so packing stops.
            Assert.Equal(5, packed.Count(c => c.IndexOfReferencePart == 1));
            Assert.Equal(5, packed.Count(c => c.IndexOfReferencePart == 0));
            Assert.Equal(4.0, packed.Max(c => c.GetTransformedBounds(parts).Max.X), 9);
        }

        [Fact]
        public void BinPack3DRefusesAContainerTooLargeToSimulate()
        {
            var code = BinPacking3D.BinPack3D(new[] { Part(1, 1, 1) }, Box(100, 100, 100), null, CancellationToken.None, out var packed);

            Assert.Equal(PackingResult.Code.SimulationTooLarge, code);
            Assert.Null(packed);
        }

        [Fact]
        public void BinPack2DLaysOneLayerOnTheFloor()
        {
            var parts = new List<MathematicalReferencePart> { Part(1, 3, 1) };
            var floor = new AxisAlignedRectangle(Point3D.Origin, new Point3D(3, 0, 2));

            var code = parts.BinPack2D(floor, null, 1.0, CancellationToken.None, out var packed);

            Assert.Equal(PackingResult.Code.Successful, code);
            Assert.Equal(6, packed.Length);
            Assert.All(packed, c => Assert.Equal(0.0, c.GetTransformedBounds(parts).Min.Y, 9));
            AssertInsideAndApart(packed, parts, new Point3D(3, 3, 2));
        }

        [Fact]
        public void BinPack2DPutsEachPartWhereItLeavesTheLeastFreeRoom()
        {
            var parts = new List<MathematicalReferencePart> { Part(1, 1, 1), Part(2, 1, 1) };
            var floor = new AxisAlignedRectangle(Point3D.Origin, new Point3D(4, 0, 2));

            var code = parts.BinPack2D(floor, null, 1.0, CancellationToken.None, out var packed);

            Assert.Equal(PackingResult.Code.Successful, code);
            AssertInsideAndApart(packed, parts, new Point3D(4, 1, 2));
            // The first 1-long part fills the row beside the first 2-long one, so three 2-long and
            // two 1-long parts cover the whole 4 x 2 floor.
            Assert.Equal(3, packed.Count(c => c.IndexOfReferencePart == 1));
            Assert.Equal(2, packed.Count(c => c.IndexOfReferencePart == 0));
        }

        [Fact]
        public void ReferencePartsAreSortedByMarginVolumeWithTiesInInputOrder()
        {
            var parts = new[]
            {
                Part(1, 1, 1),
                new MathematicalReferencePart(new Box3D(Point3D.Origin, new Point3D(1, 1, 1)), 0.5, 0, 0),
                Part(3, 1, 1),
                Part(1, 2, 1)
            };

            var sorted = BinPacking.SortMathematicalReferencePartsByVolume(parts, out var map);

            Assert.Equal(new[] { 2, 1, 3, 0 }, map);
            Assert.Same(parts[2], sorted[0]);
        }

        [Fact]
        public void GapSizesRunFromTheFurthestPartToTheContainerFaces()
        {
            var parts = new[] { Part(1, 2, 3) };
            var container = Box(10, 10, 10);

            BinPacking.ComputeGapSizes(new[] { new Configuration(Matrix4x4D.Identity.Translate(4, 0, 0), 0) }, container, parts,
                out var xGap, out var yGap, out var zGap);
            Assert.Equal((5.0, 8.0, 7.0), (xGap, yGap, zGap));

            BinPacking.ComputeGapSizes(new Configuration[0], container, parts, out xGap, out yGap, out zGap);
            Assert.Equal((10.0, 10.0, 10.0), (xGap, yGap, zGap));
        }

        [Fact]
        public void StackPackPutsCopiesOnTopOfEachOtherUntilTheContainerIsFull()
        {
            var corners = new List<Point3D>();
            for (var i = 0; i < 8; i++)
                corners.Add(new Point3D(i & 1, (i >> 1) & 1, (i >> 2) & 1));
            // The twelve triangles of the unit cube, two per face, each prefixed with its size.
            var faces = new[] { 0, 1, 3, 0, 3, 2, 4, 6, 7, 4, 7, 5, 0, 4, 5, 0, 5, 1, 2, 3, 7, 2, 7, 6, 0, 2, 6, 0, 6, 4, 1, 5, 7, 1, 7, 3 };
            var faceList = Enumerable.Range(0, 12).SelectMany(t => new[] { 3, faces[3 * t], faces[3 * t + 1], faces[3 * t + 2] });
            var parts = new List<MathematicalReferencePart> { new MathematicalReferencePart(corners, faceList, 0, 0, 0) };

            var code = StackPacking.StackPack(parts, null, Box(2, 3.5, 2), StackPacking.StackingDirection.Y, CancellationToken.None, out var packed);

            Assert.Equal(PackingResult.Code.Successful, code);
            // Four footprints on the floor, three cubes high each; the copies touch.
            Assert.Equal(12, packed.Length);
            var levels = packed.Select(c => c.GetTransformedBounds(parts).Min.Y).Distinct().OrderBy(y => y).ToArray();
            Assert.Equal(new[] { 0.0, 1.0, 2.0 }, levels.Select(y => System.Math.Round(y, 3)).Distinct());
        }
    }
}
