/*
 * Helpers for a 3D packing pass that work on reference parts, each carrying a box, margins and a
 * margin-inclusive box volume, and on configurations, each a transformation plus an index into the
 * reference-part list. One method shrinks the container by repeated splits until an estimated part
 * count fits a budget. One enlarges a part's box using its margins. One stacks a packed layer
 * upward into repeated copies. One pulls placements back inside the container on X and Z, then
 * keeps, nudges or drops them by height. Configuration indexes point into the reference-part list
 * passed alongside them, so the two must match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Geometry.Algorithms;
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Packing3D;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Packing3D
{
    internal static partial class ModelHelper
    {
        #region Constants

        /// <summary>
        /// Fraction of the Y extent of the box from GetMaxVolumeRefPart by which a placement may
        /// stick out above or below the container and still be shifted back in; a larger overhang
        /// drops the placement.
        /// </summary>
        private const double PartVolumeCheckConst = 0.1;
        /// <summary>
        /// Budget for the estimated part count of the split container, shared among the reference
        /// parts: 500 divided by 4 parts gives 125.
        /// </summary>
        private const int MaxSplitsAllowed = 500;
        private const int NeedMultiplyingConst = 50;
        private const int CoeffMultiplyingK = 5;

        #endregion

        #region Methods

        /// <summary>
        /// Container for only one layer of parts
        /// </summary>
        private static Container GetAcceptableContainerForOneLayerPlacement(Container container,
            IList<Packing3DModel.ReferencePart> referenceParts)
        {
            Container testingContainer = new Container(container);
            // Estimation of the maximum arrangement capacity:
            double maxArrangement = 1d / referenceParts.Sum(refPart => refPart.MathematicalReferencePart.BoxVolumeWithMargins);

            // The division is done in double and truncated, so 3 reference parts give 166.
            int splitsAllowed = (int)((double)MaxSplitsAllowed / referenceParts.Count);

            // With more than 50 reference parts the per-part budget is raised fivefold: 60 parts
            // give (int)(500/60) = 8, then 40.
            if (referenceParts.Count > ModelHelper.NeedMultiplyingConst)
                splitsAllowed *= (ModelHelper.CoeffMultiplyingK);

            // Container volume times maxArrangement (one over the summed margin-inclusive box
            // volumes) estimates how many full sets of reference parts fit. For example, volume
            // 1000 with summed box volume 2 gives 500, which exceeds a budget of 125, so the
            // container is split and the test repeats on the returned piece until the rounded-up
            // estimate is within budget.
            while (Math.Ceiling(testingContainer.Volume * maxArrangement) > splitsAllowed)
            {
                testingContainer = Container.SplitAlongLongestDimension(testingContainer);
            }

            // The result keeps the X and Z extent of the last piece but spans the original
            // container's full Height above the piece's bottom Y, so only the floor area shrinks;
            // weight and weight capacity come from the piece.
            return new Container(new[] { testingContainer.Max3DCoordinate.BottomFrontLeft,
                                    new Point3D(testingContainer.Max3DCoordinate.HighestPoint.X,
                                        testingContainer.Max3DCoordinate.BottomFrontLeft.Y + container.Height,
                                            testingContainer.Max3DCoordinate.HighestPoint.Z) },
                                                testingContainer.Weight, testingContainer.WeightCapacity, true);
        }

        /// <summary>
        /// Set appropriate mutual offsets for all reference parts in light of margins
        /// </summary>
        private static Packing3DModel.ReferencePart GetOffsetProcessedReferencePart(Packing3DModel.ReferencePart referencePart)
        {
            // Seven boxes: the original, plus one shifted by plus the margin and one by minus the
            // margin along each axis (left/right on X, up/down on Y, front/back on Z). All seven
            // are passed together to the Box3D constructor.
            Box3D[] offsetVertices = new[]
            {
                (referencePart.MathematicalReferencePart.BoxMinMaxPoints),
                (referencePart.MathematicalReferencePart.BoxMinMaxPoints.Translate(
                    new Vector3D(referencePart.MathematicalReferencePart.MarginLeftRight, 0, 0))),
                (referencePart.MathematicalReferencePart.BoxMinMaxPoints.Translate(
                    new Vector3D(-referencePart.MathematicalReferencePart.MarginLeftRight, 0, 0))),
                (referencePart.MathematicalReferencePart.BoxMinMaxPoints.Translate(
                    new Vector3D(0, referencePart.MathematicalReferencePart.MarginUpDown, 0))),
                (referencePart.MathematicalReferencePart.BoxMinMaxPoints.Translate(
                    new Vector3D(0, -referencePart.MathematicalReferencePart.MarginUpDown,0))),
                (referencePart.MathematicalReferencePart.BoxMinMaxPoints.Translate(
                    new Vector3D(0, 0, referencePart.MathematicalReferencePart.MarginFrontBack))),
                (referencePart.MathematicalReferencePart.BoxMinMaxPoints.Translate(
                    new Vector3D(0, 0, -referencePart.MathematicalReferencePart.MarginFrontBack)))
            };

            // The new box is set on a new MathematicalReferencePart built from the old one, so the
            // input's BoxMinMaxPoints property is not reassigned.
            var offsetRefPart = new MathematicalReferencePart(referencePart.MathematicalReferencePart)
            {
                BoxMinMaxPoints = new Box3D(offsetVertices)
            };

            // Only these four properties are carried over to the returned reference part.
            return new Packing3DModel.ReferencePart()
            {
                SelectedPart = referencePart.SelectedPart,
                MathematicalReferencePart = offsetRefPart,
                OrientationMatrix = referencePart.OrientationMatrix,
                ShellVolume = referencePart.ShellVolume,
            };
        }

        /// <summary>
        /// Get compensation vector for parts eventually not falled into container on X and Z axis
        /// </summary>
        private static Vector3D GetCompensationVectorOnXZAxis(Point3D[] minMaxCoorditanes, Container container)
        {
            // Min and max start at opposite extremes so the first point sets both; an empty array
            // leaves them there, both tests below fail, and the offset is zero.
            var minX = double.MaxValue;
            var maxX = double.MinValue;

            var minZ = double.MaxValue;
            var maxZ = double.MinValue;

            foreach (var packablePart in minMaxCoorditanes)
            {
                minX = Math.Min(minX, packablePart.X);
                maxX = Math.Max(maxX, packablePart.X);

                minZ = Math.Min(minZ, packablePart.Z);
                maxZ = Math.Max(maxZ, packablePart.Z);
            }

            var offsetX = 0d;

            // At most one side is corrected per axis, and the low side is checked first. With
            // container X from 0 to 100, points from -5 to 40 give +5 and points from 70 to 110
            // give -10; a part wider than the container is only pushed off the low wall.
            if (minX < container.Max3DCoordinate.BottomFrontLeft.X)
                offsetX = container.Max3DCoordinate.BottomFrontLeft.X - minX;
            else if (maxX > container.Max3DCoordinate.HighestPoint.X)
                offsetX = container.Max3DCoordinate.HighestPoint.X - maxX;

            var offsetZ = 0d;

            if (minZ < container.Max3DCoordinate.BottomFrontLeft.Z)
                offsetZ = container.Max3DCoordinate.BottomFrontLeft.Z - minZ;
            else if (maxZ > container.Max3DCoordinate.HighestPoint.Z)
                offsetZ = container.Max3DCoordinate.HighestPoint.Z - maxZ;

            // Y stays zero; the caller judges height separately.
            return new Vector3D(offsetX, 0, offsetZ);
        }

        /// <summary>
        /// Get min and max borders beyond which parts will not fall into container
        /// </summary>
        private static void GetHeightMinMaxBorders(IList<Point3D> intersections, out double realHeightMin, out double realHeightMax)
        {
            // Only Y is examined; with no points the min stays double.MaxValue and the max
            // double.MinValue.
            realHeightMin = double.MaxValue;
            realHeightMax = double.MinValue;

            for (var i = 0; i < intersections.Count; i++)
            {
                realHeightMin = Math.Min(realHeightMin, intersections[i].Y);
                realHeightMax = Math.Max(realHeightMax, intersections[i].Y);
            }
        }

        /// <summary>
        /// Get a new three-dimensional configuration matrix equal to the capacity of one layer with vertical translation
        /// </summary>
        private static Configuration[] GetThreeDimensionalPacking(Configuration[] packedLayer,
            Container container, IList<Packing3DModel.ReferencePart> referenceParts)
        {
            // minY ends up holding the largest Maximum.Y among the transformed part boxes of the
            // layer.
            double minY = double.MinValue;

            foreach (var t in packedLayer)
            {
                t.Transformation.Transform(referenceParts[t.IndexOfReferencePart].MathematicalReferencePart.BoxMinMaxPoints.Corners).ComputeBox(out var boundingBOX);
                minY = Math.Max(minY, boundingBOX.Maximum.Y);
            }

            // The layer's height above the container floor becomes the vertical step between
            // copies.
            var deltaY = minY - container.Max3DCoordinate.BottomFrontLeft.Y;

            // Enough copies to reach the container height, rounded up. Height 100 with step 30
            // gives 4 copies at offsets 0, 30, 60 and 90; the last reaches 120, above the
            // container, and nothing here trims it.
            var aboveCyclesCount = (int)Math.Ceiling((container.Height / deltaY));

            var threeDimensionalPack = new Configuration[packedLayer.Length * aboveCyclesCount];

            var index = 0;
            for (var cycleCount = 0; cycleCount < aboveCyclesCount; cycleCount++)
            {
                var translateToHeight = cycleCount * deltaY;

                foreach (var config in packedLayer)
                {
                    // Output runs copy by copy from the bottom, each copy listing the layer's
                    // configurations in their original order with the same reference-part index.
                    threeDimensionalPack[index++] =
                        new Configuration(config.Transformation.Translate(0, translateToHeight, 0), config.IndexOfReferencePart);
                }
            }

            return threeDimensionalPack;
        }

        /// <summary>
        /// Get a list of configurations of parts that goes behind the container along the vertical axis
        /// </summary>
        private static Configuration[] GetAllPartsPlacedOnXZAxis(Configuration[] configurationsAfterXZ,
            IList<Packing3DModel.ReferencePart> _parts, Container container)
        {
            var parsConfs = new List<Configuration>();

            foreach (var config in configurationsAfterXZ)
            {
                // Corners are transformed before the X/Z offset is applied; since that offset has
                // no Y part, their Y values still hold for the height test below.
                var vertices = config.Transformation.Transform(_parts[config.IndexOfReferencePart].MathematicalReferencePart.BoxMinMaxPoints.Corners);

                var offset = GetCompensationVectorOnXZAxis(vertices, container);

                // This reassigns the transformation on the input configuration itself, so the
                // caller's array sees the X/Z shift even for entries that end up dropped.
                config.Transformation = config.Transformation.Translate(offset.X, offset.Y, offset.Z);

                GetHeightMinMaxBorders(vertices, out var realHeightMin, out var realHeightMax);

                if (realHeightMin >= container.Max3DCoordinate.BottomFrontLeft.Y &&
                    realHeightMax <= container.Max3DCoordinate.HighestPoint.Y)
                {
                    // A placement wholly within the container's Y range is kept as the same
                    // object.
                    parsConfs.Add(config);
                }
                else
                {
                    var partOfObjectBehindContainerAbove = realHeightMax - container.Max3DCoordinate.HighestPoint.Y;

                    // Overhang above is tested first, so a part sticking out on both sides is
                    // judged only by its top.
                    if (partOfObjectBehindContainerAbove > 0)
                    {
                        var maxVolRefPart =
                            GetMaxVolumeRefPart(_parts.Select(n => n.MathematicalReferencePart).ToList());

                        // Tolerance is 0.1 of the Y extent of the box from GetMaxVolumeRefPart,
                        // looked up again for each out-of-range placement. With that extent at 40
                        // the tolerance is 4: a top at 103 in a container ending at 100 moves down
                        // by 3, and a top at 105 drops the placement. The shifted placement is a
                        // new Configuration, and its bottom is not checked again.
                        if (partOfObjectBehindContainerAbove < (maxVolRefPart.Maximum.Y - maxVolRefPart.Minimum.Y) * PartVolumeCheckConst)
                            parsConfs.Add(
                                new Configuration(config.Transformation.Translate(0, -partOfObjectBehindContainerAbove, 0),
                                    config.IndexOfReferencePart));
                    }

                    else if (realHeightMin < container.Max3DCoordinate.BottomFrontLeft.Y)
                    {
                        var partOfObjectBehindContainerBelow = container.Max3DCoordinate.BottomFrontLeft.Y - realHeightMin;

                        var maxVolRefPart =
                            GetMaxVolumeRefPart(_parts.Select(n => n.MathematicalReferencePart).ToList());

                        // The same tolerance applies to a part below the floor, which is moved up
                        // by the gap.
                        if (partOfObjectBehindContainerBelow < (maxVolRefPart.Maximum.Y - maxVolRefPart.Minimum.Y) * PartVolumeCheckConst)
                            parsConfs.Add(
                                new Configuration(config.Transformation.Translate(0, partOfObjectBehindContainerBelow, 0),
                                    config.IndexOfReferencePart));
                    }
                }
            }
            return parsConfs.ToArray();
        }

        #endregion Methods
    }
}
