using System;
using System.Collections.Generic;
using System.Linq;

using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry.Algorithms.Packing3D.BinPacking
{
    public static partial class BinPacking3D
    {
        private const double FitTolerance = 1e-7;

        /// <summary>
        /// Tries the candidate with its box corner on each open location and keeps the placement
        /// that stays in the container, overlaps no packed part and scores the snuggest fit.
        /// Locations are tried bottom up (Y, then Z, then X), so the first of equal scores wins.
        /// </summary>
        internal static bool IsValidCandidateConfiguration(Configuration candidate, List<Configuration> packedConfigurations,
            IList<MathematicalReferencePart> referenceParts, HashSet<Point3D> locations, Container container, out Configuration result)
        {
            result = null;
            var best = double.MaxValue;
            var start = candidate.GetTransformedBounds(referenceParts).Min;
            // A location inside a packed part stays covered for good, so it is dropped from the set.
            var packedBounds = packedConfigurations.Select(c => c.GetTransformedBounds(referenceParts)).ToList();
            locations.RemoveWhere(p => packedBounds.Any(b => IsCovered(p, b)));

            foreach (var location in locations.OrderBy(p => p.Y).ThenBy(p => p.Z).ThenBy(p => p.X))
            {
                var moved = new Configuration(candidate.Transformation.Translate(location.X - start.X, location.Y - start.Y, location.Z - start.Z),
                    candidate.IndexOfReferencePart);
                var bounds = moved.GetTransformedBounds(referenceParts);
                if (!IsInside(bounds.Min, bounds.Max, container.Bounds.Min, container.Bounds.Max) ||
                    moved.DoesIntersect(packedConfigurations, referenceParts))
                    continue;

                var score = ComputeDistanceToNeighbors(moved, packedConfigurations, referenceParts, container);
                if (score < best)
                {
                    best = score;
                    result = moved;
                }
            }

            return result != null;
        }

        /// <summary>
        /// The three corners of the new part's box next to its minimum corner (beyond it on X, on Y
        /// and on Z) that still lie inside the container.
        /// </summary>
        internal static IEnumerable<Point3D> PossibleNewOpenConfigurationLocations(Configuration current, List<Configuration> packedConfigurations,
            IList<MathematicalReferencePart> referenceParts, Container container)
        {
            var bounds = current.GetTransformedBounds(referenceParts);
            var max = container.Bounds.Max;
            return new[]
            {
                new Point3D(bounds.Max.X, bounds.Min.Y, bounds.Min.Z),
                new Point3D(bounds.Min.X, bounds.Max.Y, bounds.Min.Z),
                new Point3D(bounds.Min.X, bounds.Min.Y, bounds.Max.Z)
            }.Where(p => p.X < max.X - FitTolerance && p.Y < max.Y - FitTolerance && p.Z < max.Z - FitTolerance);
        }

        /// <summary>
        /// Tiles the trial packing over the container. The step on each axis is the room the trial
        /// parts really use (trial size minus its gap), and only whole tiles that end inside the
        /// container are laid.
        /// </summary>
        internal static Configuration[] Duplicate(Configuration[] packedConfigurations, Container packingContainer, Container simulationContainer,
            double xGap, double yGap, double zGap)
        {
            var stepX = simulationContainer.Width - xGap;
            var stepY = simulationContainer.Height - yGap;
            var stepZ = simulationContainer.Depth - zGap;
            var countX = TileCount(packingContainer.Width, stepX);
            var countY = TileCount(packingContainer.Height, stepY);
            var countZ = TileCount(packingContainer.Depth, stepZ);

            var result = new List<Configuration>(packedConfigurations.Length * countX * countY * countZ);
            for (var i = 0; i < countX; i++)
                for (var j = 0; j < countY; j++)
                    for (var k = 0; k < countZ; k++)
                        foreach (var configuration in packedConfigurations)
                            result.Add(new Configuration(configuration.Transformation.Translate(i * stepX, j * stepY, k * stepZ),
                                configuration.IndexOfReferencePart));

            return result.ToArray();
        }

        private static bool IsCovered(in Point3D point, Box3D box) =>
            point.X >= box.Min.X - FitTolerance && point.X < box.Max.X - FitTolerance &&
            point.Y >= box.Min.Y - FitTolerance && point.Y < box.Max.Y - FitTolerance &&
            point.Z >= box.Min.Z - FitTolerance && point.Z < box.Max.Z - FitTolerance;

        private static int TileCount(double length, double step) =>
            step > FitTolerance ? Math.Max(1, (int)Math.Floor((length + FitTolerance) / step)) : 1;

        internal static bool IsInside(in Point3D min, in Point3D max, in Point3D containerMin, in Point3D containerMax) =>
            min.X >= containerMin.X - FitTolerance && min.Y >= containerMin.Y - FitTolerance && min.Z >= containerMin.Z - FitTolerance &&
            max.X <= containerMax.X + FitTolerance && max.Y <= containerMax.Y + FitTolerance && max.Z <= containerMax.Z + FitTolerance;
    }
}
