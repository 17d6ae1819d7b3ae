/*
 * Packs reference parts into a box container in three stages. First it packs a reduced simulation
 * container greedily, cycling through parts in descending volume order. That packing is then
 * duplicated across the full container using the unused gaps measured in the simulation. Finally,
 * the three slabs left beyond the duplicated parts along X, Y and Z are each packed from scratch
 * and appended. Cancellation is polled before each placement, and progress goes to an optional
 * updater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using SpinFire.Geometry.Interfaces;
using SpinFire.LinearAlgebra.Primitives;

using MathNet.Numerics.LinearAlgebra.Double;

namespace SpinFire.Geometry.Algorithms.Packing3D.BinPacking
{
    public static partial class BinPacking3D
    {

        private static double ComputeTotalPartVolume(IList<MathematicalReferencePart> parts)
        {
            return parts.Sum(rp => rp.BoxVolumeWithMargins);
        }

        /// <summary>
        /// Scores a candidate by the room left around it. Each axis gap starts at the distance from
        /// the candidate's minimum corner to the container maximum and shrinks to the nearest
        /// placed box reaching past that corner on all three axes. The result is the absolute
        /// product of the three gaps minus the part's width, height and depth. The box and planes
        /// are filled in place, so one of each serves every placed part.
        /// </summary>
        private static double ComputeDistanceToNeighbors(Configuration c, List<Configuration> packedConfigurations, 
            IList<MathematicalReferencePart> referenceParts, Container currentOpenContainer)
        {
            var d = BoundingBox.EmptyBounds;
            c.UpdateTransformedShape(referenceParts, ref d);
            var currentContainerMax = currentOpenContainer.Bounds.Max;

            var xGap = currentContainerMax.X - d.MinCorner.X;
            var yGap = currentContainerMax.Y - d.MinCorner.Y;
            var zGap = currentContainerMax.Z - d.MinCorner.Z;
            var b = BoundingBox.EmptyBounds;
            var xPlane = PlaneEquation.ZeroPlane;
            var yPlane = PlaneEquation.ZeroPlane;
            var zPlane = PlaneEquation.ZeroPlane;

            foreach (var pc in packedConfigurations)
            {
                pc.UpdateTransformedShape(referenceParts, ref b);

                // A box ending at or before the candidate minimum on any axis cannot lie ahead of
                // it and is skipped.
                if (b.MaxCorner.X <= d.MinCorner.X || b.MaxCorner.Y <= d.MinCorner.Y || b.MaxCorner.Z <= d.MinCorner.Z)
                    continue;

                PlaneEquation.SetFromNormalAndPoint(-SpinFire.LinearAlgebra.Primitives.Vector3D.UnitX, b.MinCorner, ref xPlane);
                PlaneEquation.SetFromNormalAndPoint(-SpinFire.LinearAlgebra.Primitives.Vector3D.UnitY, b.MinCorner, ref yPlane);
                PlaneEquation.SetFromNormalAndPoint(-SpinFire.LinearAlgebra.Primitives.Vector3D.UnitZ, b.MinCorner, ref zPlane);

                xGap = Math.Min(xGap, DistanceToPlane(ref xPlane, ref d.MinCorner));
                yGap = Math.Min(yGap, DistanceToPlane(ref yPlane, ref d.MinCorner));
                zGap = Math.Min(zGap, DistanceToPlane(ref zPlane, ref d.MinCorner));
            }
            var referencePart = referenceParts[c.IndexOfReferencePart];
            return Math.Abs((xGap - referencePart.Width) * (yGap - referencePart.Height) * (zGap - referencePart.Depth));
        }

        private static bool BinPackAlongAxis(this IList<MathematicalReferencePart> referenceParts, Container packingContainer, IPackingUpdater packingUpdater,
            CancellationToken cancellationToken, out Configuration[] packedConfigurations)
        {
            int[] sortingMap;
            BinPacking.SortMathematicalReferencePartsByVolume(referenceParts, out sortingMap);
            // The search starts from the container's minimum corner.
            var possibleConfigurationGenerationLocations = new HashSet<Point3D>
            {
                packingContainer.Bounds.Min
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
                    var currentConfigurations = new Configuration(Matrix4x4D.Identity, sortedReferenceIndex);

                    if (!BinPacking3D.IsValidCandidateConfiguration(currentConfigurations, packedConfigurationsList, referenceParts,
                        possibleConfigurationGenerationLocations, packingContainer, out currentConfiguration))
                    {
                        packedConfigurations = packedConfigurationsList.ToArray();
                        return true;
                    }

                    var newOpenConfigurationLocations = BinPacking3D.PossibleNewOpenConfigurationLocations(currentConfiguration,
                        packedConfigurationsList, referenceParts, packingContainer);

                    possibleConfigurationGenerationLocations.UnionWith(newOpenConfigurationLocations);
                    // The spot the new part now occupies is removed so it is not offered again.
                    possibleConfigurationGenerationLocations.Remove(currentConfiguration.GetTransformedBounds(referenceParts).Min);

                    // Steps are reported for every placement until cancellation is requested, with
                    // no upper progress bound.
                    if (!cancellationToken.IsCancellationRequested && packingUpdater != null)
                        packingUpdater.StepCompleted();

                    packedConfigurationsList.Add(currentConfiguration);
                }
            }
        }

        /// <summary>
        /// Follows the same shrinking rule as the 2D rectangle, using volume: the container is
        /// split until the rounded-up ratio of its volume to the summed part volume is at most the
        /// per-part simulation limit.
        /// </summary>
        public static Container ComputeSimulationContainer(Container packingContainer, IList<MathematicalReferencePart> referenceParts)
        {
            var candidateContainer = new Container(packingContainer);
            var volumeOfAllParts = 1.0 / ComputeTotalPartVolume(referenceParts);
            var maxNumberOfPartsInSimulation = (int)((double)BinPacking.MaxNumberOfPartsInSimulation / referenceParts.Count);

            while (Math.Ceiling(candidateContainer.Volume * volumeOfAllParts) > maxNumberOfPartsInSimulation)
                candidateContainer = Container.SplitAlongLongestDimension(candidateContainer);

            return candidateContainer;
        }

        public static PackingResult.Code BinPack3D(IList<MathematicalReferencePart> referenceParts, Container packingContainer, IPackingUpdater packingUpdater,
            CancellationToken cancellationToken, out Configuration[] packedConfigurations)
        {
            var simulationContainer = ComputeSimulationContainer(packingContainer, referenceParts);
            var totalPartVolume = ComputeTotalPartVolume(referenceParts);

            // The cap is checked against the full container: volume 1000 over summed part volume 2
            // gives 500, and with 4 parts that is 2000 steps.
            var maxNumberOfParts = packingContainer.Volume / totalPartVolume;
            var totalStepsForPacking =  (long)Math.Ceiling(maxNumberOfParts) * referenceParts.Count;
            if (totalStepsForPacking > BinPacking.MaxNumberOfPackedParts || totalStepsForPacking <= 0)
            {
                packedConfigurations = null;
                return PackingResult.Code.SimulationTooLarge;
            }

            // Step size is scaled so the simulation run alone spans a progress value of 1; the gap
            // runs below report further steps of the same size.
            if (packingUpdater != null)
                packingUpdater.StepSize = 1.0 / (((long)Math.Ceiling(simulationContainer.Volume / totalPartVolume)) * referenceParts.Count);

            if (!referenceParts.BinPackAlongAxis(simulationContainer, packingUpdater, cancellationToken, out packedConfigurations))
            {
                packedConfigurations = null;
                return PackingResult.Code.Cancelled;
            }

            if (packedConfigurations.Length == 0)
            {
                packedConfigurations = null;
                return PackingResult.Code.FailedToPackAnyParts;
            }

            double xGap, yGap, zGap;
            // Gaps left inside the simulation container are passed to Duplicate together with both
            // containers.
            BinPacking.ComputeGapSizes(packedConfigurations, simulationContainer, referenceParts, out xGap, out yGap, out zGap);
            packedConfigurations = BinPacking3D.Duplicate(packedConfigurations, packingContainer, simulationContainer, xGap, yGap, zGap);

            double secondXGap, secondYGap, secondZGap;
            // Measured again over the duplicated parts to find where their extent ends in the full
            // container; each gap container starts at that extent.
            BinPacking.ComputeGapSizes(packedConfigurations, packingContainer, referenceParts, out secondXGap, out secondYGap, out secondZGap);
            var gapContainersMinX = packingContainer.Bounds.Max.X - secondXGap;
            var gapContainersMinY = packingContainer.Bounds.Max.Y - secondYGap;
            var gapContainersMinZ = packingContainer.Bounds.Max.Z - secondZGap;

            Configuration[] gapConfigurationsX, gapConfigurationsY, gapConfigurationsZ;

            // The three gap containers do not overlap one another. X covers everything beyond the
            // used X extent, Y stays below that X extent, and Z stays below both the X and Y
            // extents. Each starts where the duplicated parts' transformed boxes end on its axis,
            // so it lies outside those boxes.
            if (!referenceParts.BinPackAlongAxis(new Container(new Point3D[]
                    {
                        new Point3D(gapContainersMinX, packingContainer.Bounds.Min.Y, packingContainer.Bounds.Min.Z),
                        packingContainer.Bounds.Max
                    }, 0.0, 0.0, false),
                    packingUpdater, cancellationToken, out gapConfigurationsX))
            {
                packedConfigurations = null;
                return PackingResult.Code.Cancelled;
            }

            if (!referenceParts.BinPackAlongAxis(new Container(new Point3D[]
                    {
                        new Point3D(packingContainer.Bounds.Min.X, gapContainersMinY, packingContainer.Bounds.Min.Z),
                        new Point3D(gapContainersMinX, packingContainer.Bounds.Max.Y, packingContainer.Bounds.Max.Z)
                    }, 0.0, 0.0, false),
                    packingUpdater, cancellationToken, out gapConfigurationsY))
            {
                packedConfigurations = null;
                return PackingResult.Code.Cancelled;
            }

            if (!referenceParts.BinPackAlongAxis(new Container(new Point3D[]
                    {
                        new Point3D(packingContainer.Bounds.Min.X, packingContainer.Bounds.Min.Y, gapContainersMinZ),
                        new Point3D(gapContainersMinX, gapContainersMinY, packingContainer.Bounds.Max.Z)
                    }, 0.0, 0.0, false),
                    packingUpdater, cancellationToken, out gapConfigurationsZ))
            {
                packedConfigurations = null;
                return PackingResult.Code.Cancelled;
            }

            // A gap run that places nothing contributes an empty array.
            packedConfigurations = packedConfigurations.Concat(gapConfigurationsX).Concat(gapConfigurationsY).
                Concat(gapConfigurationsZ).ToArray();

            return PackingResult.Code.Successful;
        }

        /// <summary>
        /// Absolute value of the plane equation at the point; for the unit normals used above, this
        /// is the point's distance to the plane.
        /// </summary>
        internal static double DistanceToPlane(ref PlaneEquation r, ref Point3D p)
        {
            return Math.Abs(r.NormalX * p.X + r.NormalY * p.Y + r.NormalZ * p.Z + r.Offset);
        }
    }
}
