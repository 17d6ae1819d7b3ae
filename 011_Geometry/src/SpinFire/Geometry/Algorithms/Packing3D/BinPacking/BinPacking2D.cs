/*
 * Packs reference parts into an axis-aligned rectangle lying in a plane by packing a reduced
 * simulation rectangle and tiling the result over the full one. BinPack2D first refuses runs whose
 * estimated step count exceeds the shared cap. It then shrinks the rectangle until its estimated
 * part count fits the per-part simulation limit. A greedy loop places parts cycling in descending
 * volume order, growing a set of candidate corner locations after each placement, and the packed
 * set is copied with translations into a grid of cells. Cancellation is polled before every
 * placement, and progress goes to an optional updater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using MathNet.Numerics.LinearAlgebra.Double;

using SpinFire.Geometry.Interfaces;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry.Algorithms.Packing3D.BinPacking
{
    public static partial class BinPacking2D
    {
        
        /// <summary>
        /// Sums each part's face area in the rectangle's plane: normal X uses Height by Depth (the
        /// Y-Z face), Z uses Width by Height, and Y or any other value uses Width by Depth.
        /// </summary>
        private static double ComputeTotalPartsArea(IList<MathematicalReferencePart> parts, 
            AxisAlignedRectangle.Direction normalDirection)
        {
            switch (normalDirection)
            {
                case AxisAlignedRectangle.Direction.X:
                    return parts.Sum(rp => rp.Height * rp.Depth);
                case AxisAlignedRectangle.Direction.Y:
                default:
                    return parts.Sum(rp => rp.Width * rp.Depth);
                case AxisAlignedRectangle.Direction.Z:
                    return parts.Sum(rp => rp.Width * rp.Height);
            }
        }

        /// <summary>
        /// Scores a candidate by the free room around it on the two in-plane axes. Each gap starts
        /// as the distance from the candidate's minimum corner to the open space's far edge and
        /// shrinks to the nearest placed part whose box extends past that corner on both axes. The
        /// result is the absolute product of the gaps minus the part's extents on those axes.
        /// </summary>
        private static double ComputeDistanceToNeighbors(Configuration c, List<Configuration> packedConfigurations, 
            IList<MathematicalReferencePart> referenceParts, AxisAlignedRectangle currentOpenSpace)
        {
            var normal = currentOpenSpace.Normal;

            switch (normal)
            {
                case AxisAlignedRectangle.Direction.X:
                    var minMaxC = c.GetTransformedBounds(referenceParts);
                    var yGap = Math.Max(currentOpenSpace.FirstCorner.Y, currentOpenSpace.SecondCorner.Y) - minMaxC.Min.Y;
                    var zGap = Math.Max(currentOpenSpace.FirstCorner.Z, currentOpenSpace.SecondCorner.Z) - minMaxC.Min.Z;
                    foreach (var pc in packedConfigurations)
                    {
                        var b = pc.GetTransformedBounds(referenceParts);

                        // Boxes ending at or before the candidate's minimum on either in-plane
                        // axis cannot lie ahead of it and are skipped.
                        if (b.Max.Y <= minMaxC.Min.Y || b.Max.Z <= minMaxC.Min.Z)
                            continue;

                        // Distance from the candidate's minimum corner to the plane perpendicular
                        // to Y through the placed box's minimum corner.
                        var distY = PlaneEquation.FromNormalAndPoint(-SpinFire.LinearAlgebra.Primitives.Vector3D.UnitY, b.Min)
                            .DistanceTo(minMaxC.Min);
                        var distZ = PlaneEquation.FromNormalAndPoint(-SpinFire.LinearAlgebra.Primitives.Vector3D.UnitZ, b.Min)
                            .DistanceTo(minMaxC.Min);
                        yGap = Math.Min(yGap, distY);
                        zGap = Math.Min(zGap, distZ);
                    }
                    var referencePart = referenceParts[c.IndexOfReferencePart];
                    // The gaps are already measured from the candidate minimum, so only the
                    // part size is subtracted to get the free room left.
                    return Math.Abs((yGap - referencePart.Height) *
                                    (zGap - referencePart.Depth));
                // Y shares its branch with default, so any other normal value is handled as Y.
                case AxisAlignedRectangle.Direction.Y:
                default:
                    minMaxC = c.GetTransformedBounds(referenceParts);
                    var xGap = Math.Max(currentOpenSpace.FirstCorner.X, currentOpenSpace.SecondCorner.X) - minMaxC.Min.X;
                    zGap = Math.Max(currentOpenSpace.FirstCorner.Z, currentOpenSpace.SecondCorner.Z) - minMaxC.Min.Z;
                    foreach (var pc in packedConfigurations)
                    {
                        var b = pc.GetTransformedBounds(referenceParts);

                        if (b.Max.X <= minMaxC.Min.X || b.Max.Z <= minMaxC.Min.Z)
                            continue;

                        var distX = PlaneEquation.FromNormalAndPoint(-SpinFire.LinearAlgebra.Primitives.Vector3D.UnitX, b.Min)
                            .DistanceTo(minMaxC.Min);
                        var distZ = PlaneEquation.FromNormalAndPoint(-SpinFire.LinearAlgebra.Primitives.Vector3D.UnitZ, b.Min)
                            .DistanceTo(minMaxC.Min);
                        xGap = Math.Min(xGap, distX);
                        zGap = Math.Min(zGap, distZ);
                    }
                    referencePart = referenceParts[c.IndexOfReferencePart];
                    return Math.Abs((xGap - referencePart.Width) *
                                    (zGap - referencePart.Depth));
                case AxisAlignedRectangle.Direction.Z:
                    minMaxC = c.GetTransformedBounds(referenceParts);
                    xGap = Math.Max(currentOpenSpace.FirstCorner.X, currentOpenSpace.SecondCorner.X) - minMaxC.Min.X;
                    var yGap0 = Math.Max(currentOpenSpace.FirstCorner.Y, currentOpenSpace.SecondCorner.Y) - minMaxC.Min.Y;
                    foreach (var pc in packedConfigurations)
                    {
                        var b = pc.GetTransformedBounds(referenceParts);

                        if (b.Max.X <= minMaxC.Min.X || b.Max.Y <= minMaxC.Min.Y)
                            continue;

                        var distX = PlaneEquation.FromNormalAndPoint(-SpinFire.LinearAlgebra.Primitives.Vector3D.UnitX, b.Min)
                            .DistanceTo(minMaxC.Min);
                        
                        var distY = PlaneEquation.FromNormalAndPoint(-SpinFire.LinearAlgebra.Primitives.Vector3D.UnitY, b.Min)
                            .DistanceTo(minMaxC.Min);
                        xGap = Math.Min(xGap, distX);
                        yGap0 = Math.Min(yGap0, distY);
                    }
                    referencePart = referenceParts[c.IndexOfReferencePart];
                    return Math.Abs((xGap - referencePart.Width) *
                                    (yGap0 - referencePart.Height));
            }
        }

        /// <summary>
        /// Shrinks a copy of the rectangle until the rounded-up estimate of parts it holds, its
        /// area over the summed part face area, is at most the per-part limit. With 3 parts the
        /// limit is 500, so a 100 by 100 rectangle with summed area 10 (estimate 1000) is split
        /// until the estimate reaches 500 or below.
        /// </summary>
        private static AxisAlignedRectangle ComputeSimulationRectangle(AxisAlignedRectangle packingRectangle, IList<MathematicalReferencePart> referenceParts)
        {
            var maxNumberOfPartsInSimulation = (int)((double)BinPacking.MaxNumberOfPartsInSimulation / referenceParts.Count);
            var simulationRectangle = new AxisAlignedRectangle(packingRectangle);
            var simulationVolume = simulationRectangle.Area();
            // Holds the reciprocal of the total part area, so the loop test multiplies instead of
            // divides.
            var totalPartsArea = 1.0 / BinPacking2D.ComputeTotalPartsArea(referenceParts, simulationRectangle.Normal);
            while (Math.Ceiling(simulationVolume * totalPartsArea) > maxNumberOfPartsInSimulation)
            {
                simulationRectangle = AxisAlignedRectangle.SplitAlongLongestDimension(simulationRectangle);
                simulationVolume = simulationRectangle.Area();
            }
            return simulationRectangle;
        }

        /// <summary>
        /// Greedy placement in the given rectangle: each round visits every part in descending
        /// volume order and asks IsValidCandidateConfiguration for a placement from the open
        /// locations. The first part that cannot be placed ends packing and returns true with what
        /// was placed so far. Cancellation returns false with a null result.
        /// </summary>
        private static bool BinPackAlongAxis(this IList<MathematicalReferencePart> referenceParts, AxisAlignedRectangle packingRectangle, IPackingUpdater packingUpdater, 
            double progressValueMax, CancellationToken cancellationToken, out Configuration[] packedConfigurations)
        {
            int[] sortingMap;
            // Only the index map is used; the returned sorted array is discarded.
            BinPacking.SortMathematicalReferencePartsByVolume(referenceParts, out sortingMap);

            // The search starts at the rectangle's minimum corner, taken per coordinate so the
            // order of the two corners does not matter.
            var possibleConfigurationGenerationLocations = new HashSet<Point3D>
            {
                new Point3D(
                    Math.Min(packingRectangle.FirstCorner.X, packingRectangle.SecondCorner.X),
                    Math.Min(packingRectangle.FirstCorner.Y, packingRectangle.SecondCorner.Y),
                    Math.Min(packingRectangle.FirstCorner.Z, packingRectangle.SecondCorner.Z))
            };

            var packedConfigurationsList = new List<Configuration>();
            while (true)
            {
                foreach (var sortedReferenceIndex in sortingMap)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        packedConfigurations = null;
                        return false;
                    }

                    Configuration currentConfiguration;
                    if (!BinPacking2D.IsValidCandidateConfiguration(new Configuration(Matrix4x4D.Identity, sortedReferenceIndex), packedConfigurationsList, referenceParts,
                        possibleConfigurationGenerationLocations, packingRectangle, out currentConfiguration))
                    {
                        packedConfigurations = packedConfigurationsList.ToArray();
                        return true;
                    }

                    
                    var newOpenConfigurationLocations = BinPacking2D.PossibleNewOpenConfigurationLocations(currentConfiguration,
                        packedConfigurationsList, referenceParts, packingRectangle);

                    // New corner locations from this placement are added, and the spot the part
                    // now occupies, the minimum of its transformed box, is removed so it is not
                    // offered again.
                    possibleConfigurationGenerationLocations.UnionWith(newOpenConfigurationLocations);
                    possibleConfigurationGenerationLocations.Remove(currentConfiguration.GetTransformedBounds(referenceParts).Min);

                    // Steps are reported only while progress is still below progressValueMax.
                    if (packingUpdater != null && packingUpdater.ProgressValue < progressValueMax)
                        packingUpdater.StepCompleted();

                    // The candidate check and the new-location search above see the list without
                    // this part; it joins only after them.
                    packedConfigurationsList.Add(currentConfiguration);
                }
            }
        }

        /// <summary>
        /// Rounds the ratio of full to simulation extent to the nearest whole cell count on each
        /// in-plane axis, with halves rounding up: 10 over 4 is 2.5 and gives 3, while 2.3 gives 2.
        /// The axis along the normal keeps one cell.
        /// </summary>
        private static void ComputeCellNums(AxisAlignedRectangle packingRectangle, AxisAlignedRectangle simulationRectangle, out int numCellsX, out int numCellsY, out int numCellsZ)
        {
            numCellsX = 1;
            numCellsY = 1;
            numCellsZ = 1;

            if (packingRectangle.Normal != AxisAlignedRectangle.Direction.X)
            {
                var perfectCellXNum = packingRectangle.Width / simulationRectangle.Width;
                var xFloor = (int)Math.Floor(perfectCellXNum);
                var xCeiling = (int)Math.Ceiling(perfectCellXNum);
                numCellsX = (perfectCellXNum - xFloor) < (xCeiling - perfectCellXNum) ? xFloor : xCeiling;
            }

            if (packingRectangle.Normal != AxisAlignedRectangle.Direction.Y)
            {
                var perfectCellYNum = packingRectangle.Height / simulationRectangle.Height;
                var yFloor = (int)Math.Floor(perfectCellYNum);
                var yCeiling = (int)Math.Ceiling(perfectCellYNum);
                numCellsY = (perfectCellYNum - yFloor) < (yCeiling - perfectCellYNum) ? yFloor : yCeiling;
            }

            if (packingRectangle.Normal != AxisAlignedRectangle.Direction.Z)
            {
                var perfectCellZNum = packingRectangle.Depth / simulationRectangle.Depth;
                var zFloor = (int)Math.Floor(perfectCellZNum);
                var zCeiling = (int)Math.Ceiling(perfectCellZNum);
                numCellsZ = (perfectCellZNum - zFloor) < (zCeiling - perfectCellZNum) ? zFloor : zCeiling;
            }
        }

        /// <summary>
        /// Tiles the simulation packing over the full rectangle. Cell (i, j, k) is offset by i
        /// simulation widths, j heights and k depths, and every part gets a new configuration
        /// translated by that offset. The result holds the part count times the cell count, ordered
        /// by X cell, then Y, then Z.
        /// </summary>
        private static Configuration[] DuplicateConfigurations(Configuration[] packedConfigurations, AxisAlignedRectangle packingRectangle, AxisAlignedRectangle simulationRectangle)
        {

            int numCellsX, numCellsY, numCellsZ;
            ComputeCellNums(packingRectangle, simulationRectangle, out numCellsX, out numCellsY, out numCellsZ);
            var resultPackedConfigurationsList = new Configuration[packedConfigurations.Length * numCellsX * numCellsY * numCellsZ];
            var currentIndex = 0;

            for (var i = 0; i < numCellsX; i++)
            {
                var xOffset = i * simulationRectangle.Width;

                for (var j = 0; j < numCellsY; j++)
                {
                    var yOffset = j * simulationRectangle.Height;

                    for (var k = 0; k < numCellsZ; k++)
                    {
                        var zOffset = k * simulationRectangle.Depth;

                        foreach (var config in packedConfigurations)
                        {
                            var packedConfigCopy = new Configuration(config);
                            packedConfigCopy.Transformation = packedConfigCopy.Transformation.Translate(xOffset, yOffset, zOffset);
                            resultPackedConfigurationsList[currentIndex++] = packedConfigCopy;
                        }
                    }
                }
            }

            return resultPackedConfigurationsList;
        }

        public static PackingResult.Code BinPack2D(this IList<MathematicalReferencePart> referenceParts, AxisAlignedRectangle packingRectangle, IPackingUpdater packingUpdater,
            double progressValueMax, CancellationToken cancellationToken, out Configuration[] packedConfigurations)
        {
            var simulationRectangle = ComputeSimulationRectangle(packingRectangle, referenceParts);
            var totalPartVolume = BinPacking2D.ComputeTotalPartsArea(referenceParts, packingRectangle.Normal);

            // Capacity uses the full rectangle's area against the summed part face area: a 100 by
            // 50 rectangle with summed area 20 gives 250, and with 3 parts that is 750 steps,
            // under the 10000 cap.
            var packingRectangleArea = packingRectangle.LongerDiameter() *
                                       packingRectangle.ShorterDiameter();
            var maxNumberOfParts = packingRectangleArea/ totalPartVolume;
            var totalStepsForPacking = (long)Math.Ceiling(maxNumberOfParts) * referenceParts.Count;
            // Spreads the caller's progress budget over the same step estimate.
            if (packingUpdater != null)
                packingUpdater.StepSize = progressValueMax / (((long)Math.Ceiling(maxNumberOfParts)) * referenceParts.Count);

            // Estimates above the cap, or of zero or below, are refused before any packing starts.
            if (totalStepsForPacking > BinPacking.MaxNumberOfPackedParts || totalStepsForPacking <= 0)
            {
                packedConfigurations = null;

                return PackingResult.Code.SimulationTooLarge;
            }

            // Packing runs only in the simulation rectangle; its result is tiled afterwards.
            if (!referenceParts.BinPackAlongAxis(simulationRectangle, packingUpdater, progressValueMax, cancellationToken, out packedConfigurations))
            {
                packedConfigurations = null;

                return PackingResult.Code.Cancelled;
            }

            if (packedConfigurations.Length == 0)
            {
                packedConfigurations = null;

                return PackingResult.Code.FailedToPackAnyParts;
            }

            packedConfigurations = DuplicateConfigurations(packedConfigurations, packingRectangle, simulationRectangle);

            return PackingResult.Code.Successful;
        }
    }
}
