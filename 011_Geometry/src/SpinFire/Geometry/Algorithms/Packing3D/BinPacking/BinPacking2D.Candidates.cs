using System;
using System.Collections.Generic;
using System.Linq;

using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry.Algorithms.Packing3D.BinPacking
{
    public static partial class BinPacking2D
    {
        /// <summary>
        /// Like the 3D search, on the rectangle's plane: parts stand on the rectangle, so only the
        /// two in-plane axes must stay inside it.
        /// </summary>
        private static bool IsValidCandidateConfiguration(Configuration candidate, List<Configuration> packedConfigurations,
            IList<MathematicalReferencePart> referenceParts, HashSet<Point3D> locations, AxisAlignedRectangle rectangle, out Configuration result)
        {
            result = null;
            var best = double.MaxValue;
            var start = candidate.GetTransformedBounds(referenceParts).Min;
            GetInPlaneBounds(rectangle, out var rectangleMin, out var rectangleMax);

            foreach (var location in locations.OrderBy(p => p.Y).ThenBy(p => p.Z).ThenBy(p => p.X))
            {
                var moved = new Configuration(candidate.Transformation.Translate(location.X - start.X, location.Y - start.Y, location.Z - start.Z),
                    candidate.IndexOfReferencePart);
                var bounds = moved.GetTransformedBounds(referenceParts);
                if (!BinPacking3D.IsInside(bounds.Min, bounds.Max, rectangleMin, rectangleMax) ||
                    moved.DoesIntersect(packedConfigurations, referenceParts))
                    continue;

                var score = ComputeDistanceToNeighbors(moved, packedConfigurations, referenceParts, rectangle);
                if (score < best)
                {
                    best = score;
                    result = moved;
                }
            }

            return result != null;
        }

        /// <summary>The two corners of the new part's box next to its minimum corner along the in-plane axes.</summary>
        private static IEnumerable<Point3D> PossibleNewOpenConfigurationLocations(Configuration current, List<Configuration> packedConfigurations,
            IList<MathematicalReferencePart> referenceParts, AxisAlignedRectangle rectangle)
        {
            var b = current.GetTransformedBounds(referenceParts);
            GetInPlaneBounds(rectangle, out _, out var max);
            var alongX = new Point3D(b.Max.X, b.Min.Y, b.Min.Z);
            var alongY = new Point3D(b.Min.X, b.Max.Y, b.Min.Z);
            var alongZ = new Point3D(b.Min.X, b.Min.Y, b.Max.Z);
            var locations = rectangle.Normal switch
            {
                AxisAlignedRectangle.Direction.X => new[] { alongY, alongZ },
                AxisAlignedRectangle.Direction.Z => new[] { alongX, alongY },
                _ => new[] { alongX, alongZ }
            };
            return locations.Where(p => p.X < max.X && p.Y < max.Y && p.Z < max.Z);
        }

        /// <summary>The rectangle's corners, opened up without limit along its normal.</summary>
        private static void GetInPlaneBounds(AxisAlignedRectangle rectangle, out Point3D min, out Point3D max)
        {
            var normal = rectangle.Normal;
            min = new Point3D(
                normal == AxisAlignedRectangle.Direction.X ? double.MinValue : Math.Min(rectangle.FirstCorner.X, rectangle.SecondCorner.X),
                normal == AxisAlignedRectangle.Direction.Y ? double.MinValue : Math.Min(rectangle.FirstCorner.Y, rectangle.SecondCorner.Y),
                normal == AxisAlignedRectangle.Direction.Z ? double.MinValue : Math.Min(rectangle.FirstCorner.Z, rectangle.SecondCorner.Z));
            max = new Point3D(
                normal == AxisAlignedRectangle.Direction.X ? double.MaxValue : Math.Max(rectangle.FirstCorner.X, rectangle.SecondCorner.X),
                normal == AxisAlignedRectangle.Direction.Y ? double.MaxValue : Math.Max(rectangle.FirstCorner.Y, rectangle.SecondCorner.Y),
                normal == AxisAlignedRectangle.Direction.Z ? double.MaxValue : Math.Max(rectangle.FirstCorner.Z, rectangle.SecondCorner.Z));
        }
    }
}
