using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.Geometry.Algorithms.Packing3D.BinPacking;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Packing3D
{
    internal static partial class ModelHelper
    {
        private static void ComputeBox(this Point3D[] points, out Bounds3D box)
        {
            ConvexHull3D_Extensions.ComputeAxisAlignedBounds(points, out box);
        }

        /// <summary>
        /// The box of the reference part with the largest volume including its margins.
        /// </summary>
        private static Bounds3D GetMaxVolumeRefPart(IList<MathematicalReferencePart> referenceParts)
        {
            var largest = referenceParts.OrderByDescending(part => part.BoxVolumeWithMargins).First();
            return new Bounds3D { Minimum = largest.BoxMinMaxPoints.Min, Maximum = largest.BoxMinMaxPoints.Max };
        }

        /// <summary>
        /// Packs one layer of the margin-padded parts over a part of the container's floor, keeps
        /// the parts that fit, and repeats the layer up to the container's top.
        /// </summary>
        internal static PackingResult.Code PackInLayers(IList<Packing3DModel.ReferencePart> referenceParts, Container container,
            CancellationToken cancellationToken, out Configuration[] packedConfigurations)
        {
            var offsetParts = referenceParts.Select(GetOffsetProcessedReferencePart).ToList();
            var layerContainer = GetAcceptableContainerForOneLayerPlacement(container, offsetParts);

            var result = BinPacking3D.BinPack3D(offsetParts.Select(part => part.MathematicalReferencePart).ToList(), layerContainer,
                null, cancellationToken, out var layer);
            if (result != PackingResult.Code.Successful)
            {
                packedConfigurations = null;
                return result;
            }

            var placedLayer = GetAllPartsPlacedOnXZAxis(layer, offsetParts, layerContainer);
            if (placedLayer.Length == 0)
            {
                packedConfigurations = placedLayer;
                return PackingResult.Code.FailedToPackAnyParts;
            }

            packedConfigurations = GetAllPartsPlacedOnXZAxis(GetThreeDimensionalPacking(placedLayer, container, offsetParts), offsetParts, container);
            return cancellationToken.IsCancellationRequested ? PackingResult.Code.Cancelled : PackingResult.Code.Successful;
        }
    }
}
