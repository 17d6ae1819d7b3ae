using System.Collections.Generic;
using System.Threading.Tasks;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class AssemblyBranchItemModel
    {
        /// <summary>Width, depth, height and volume of the part's minimum box (zeros when it has no points), in model units.</summary>
        private double[] GetMinimumBoxDimensions()
        {
            var corners = BoundingBoxUtilities.CalculateBoundingBoxCorners(new AssemblyItemModel[] { this }, BoundingBoxType.Minimum, null);
            if (corners == null)
                return new double[4];
            BoundingBoxUtilities.GetDimensions(corners, out double width, out double depth, out double height, out double volume);
            return new[] { width, depth, height, volume };
        }

        public double MinimumBoxDx => GetMinimumBoxDimensions()[0];
        public double MinimumBoxDy => GetMinimumBoxDimensions()[1];
        public double MinimumBoxDz => GetMinimumBoxDimensions()[2];
        public double MinimumBoxVolume => GetMinimumBoxDimensions()[3];

        /// <summary>The weight in the shown weight unit from the volume and the part's material; 0 without a material.</summary>
        public double Weight => SelectedMaterial == null ? 0 : Graphics3DModel.ConvertVolumeToSpecifiedWeightUnit(Volume, Graphics3DModel.WeightUnit, SelectedMaterial);

        public Task<List<AttributesModel>> GetPartModelAttributesAsync() => Task.Run(() => GetAttributes());
    }
}
