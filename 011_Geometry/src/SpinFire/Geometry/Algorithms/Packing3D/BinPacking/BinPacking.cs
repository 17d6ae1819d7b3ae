/*
 * Shared helpers for the 2D and 3D packers. They test a candidate's box against placed parts, sort
 * reference parts by margin-inclusive box volume to give the index order the packers cycle
 * through, and measure per-axis unused space beyond the packed parts in a container. The public
 * limits here cap how large a packing run may grow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SpinFire.Geometry.Interfaces;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry.Algorithms.Packing3D.BinPacking
{
    public static class BinPacking
    {
       
        private const double Tolerance = 1e-7;

        public const int CandidateIntersectedOtherPart = -1;

        /// <summary>
        /// Caps total packing steps, which is the rounded-up count of parts that fit by area or
        /// volume times the number of reference parts; BinPack2D and BinPack3D refuse larger runs.
        /// </summary>
        public const int MaxNumberOfPackedParts = 10000;
        /// <summary>
        /// Divided by the reference part count with integer truncation (4 parts give 375) to bound
        /// how many parts a reduced simulation region may hold.
        /// </summary>
        public const int MaxNumberOfPartsInSimulation = 1500;

        public static bool DoesIntersect(this Configuration candidateConfiguration, IList<Configuration> otherConfigurations,
            IList<MathematicalReferencePart> referenceParts)
        {
            // The candidate's box is computed once and `other` is refilled for each placed part;
            // the first overlap ends the scan, and an empty list yields false.
            var copy = BoundingBox.EmptyBounds;
            candidateConfiguration.UpdateTransformedShape(referenceParts, ref copy);

            var other = BoundingBox.EmptyBounds;

            for (var i = 0; i < otherConfigurations.Count; i++)
            {
                otherConfigurations[i].UpdateTransformedShape(referenceParts, ref other);

                if (copy.Overlaps(other))
                    return true;
            }

            return false;
        }

        public static MathematicalReferencePart[] SortMathematicalReferencePartsByVolume(
            IList<MathematicalReferencePart> referenceParts, out int[] sortingMap)
        {
            var temp = referenceParts.Select((rp, i) => new KeyValuePair<double, int>(rp.BoxVolumeWithMargins, i)).ToList();

            var sortedReferenceParts = new MathematicalReferencePart[referenceParts.Count];
            sortingMap = new int[referenceParts.Count];
            var max = double.MinValue;
            int maxIndex, maxKeyIndex;

            // Selection sort: each pass takes the largest remaining volume, and the strict
            // comparison keeps the earliest index among equals, so volumes [2, 5, 5, 1] give the
            // map [1, 2, 0, 3].
            for (var i = 0; temp.Count > 0; i++)
            {
                max = double.MinValue;
                maxIndex = 0;
                maxKeyIndex = 0;
                for (var j = 0; j < temp.Count; j++)
                {
                    var pair = temp[j];
                    if (pair.Key <= max)
                        continue;

                    max = pair.Key;
                    maxIndex = pair.Value;
                    maxKeyIndex = j;
                }

                sortedReferenceParts[i] = referenceParts[maxIndex];
                sortingMap[i] = maxIndex;
                temp.RemoveAt(maxKeyIndex);
            }

            return sortedReferenceParts;
        }

        public static void ComputeGapSizes(Configuration[] packedParts, Container packingContainer,
            IList<MathematicalReferencePart> referenceParts, out double xGap, out double yGap, out double zGap)
        {
            // Starting at the container minimum means an empty part array gives gaps equal to the
            // full container extents, while a part reaching past the container maximum gives a
            // negative gap.
            var usedContainerMaxX = packingContainer.Bounds.Min.X;
            var usedContainerMaxY = packingContainer.Bounds.Min.Y;
            var usedContainerMaxZ = packingContainer.Bounds.Min.Z;

            foreach (var c in packedParts)
            {
                var g = c.GetTransformedBounds(referenceParts);
                usedContainerMaxX = Math.Max(usedContainerMaxX, g.Max.X);
                usedContainerMaxY = Math.Max(usedContainerMaxY, g.Max.Y);
                usedContainerMaxZ = Math.Max(usedContainerMaxZ, g.Max.Z);
            }

            xGap = packingContainer.Bounds.Max.X - usedContainerMaxX;
            yGap = packingContainer.Bounds.Max.Y - usedContainerMaxY;
            zGap = packingContainer.Bounds.Max.Z - usedContainerMaxZ;
        }
    }
}
