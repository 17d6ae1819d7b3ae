using System.Collections.Generic;
using System.Linq;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using static SpinFire.IO.Data.Markups.Linear.PhysicalPropertiesData;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract partial class AssemblyItemModel
    {
        /// <summary>
        /// Measures the items together (on their tessellation) and hands the totals to the 3D canvas, which
        /// places the markup of the requested property; at <paramref name="position"/> when one is given.
        /// False when nothing could be measured.
        /// </summary>
        public static bool CalculatePhysicalPropertyTask(PhysicalProperty property, List<AssemblyItemModel> assemblyItemModels,
            out PhysicalProperties total, bool? skipOpenShells = null, Point3D? position = null)
        {
            total = null;
            var measured = assemblyItemModels.Select(item => item.GetPhysicalPropertiesAndCalculatedPhysicalPropertiesData(skipOpenShells))
                .Where(result => result.HasValue).Select(result => result.Value).ToList();
            if (measured.Count == 0)
                return false;

            var graphics3DModel = assemblyItemModels[0].Graphics3DModel;
            if (!CalculatePhysicalProperties(graphics3DModel, measured.Select(m => m.AssemblyItemModel).ToList(),
                    measured.Select(m => m.CalculatedPhysicalProperties).ToList(), null, out total, out var calculationData))
                return false;

            if (position.HasValue)
                graphics3DModel.SelectedGraphics3DView.WorldPointOnContextMenuClose = new HPS.Point((float)position.Value.X, (float)position.Value.Y, (float)position.Value.Z);
            bool isVolumeComputed = measured.All(m => m.VolumeVerificationState != VolumeVerificationState.Open && m.VolumeVerificationState != VolumeVerificationState.Unverified);
            graphics3DModel.Interactive3DCanvas?.PhysicalProperties(property, total.CenterOfMass, total.Area, isVolumeComputed, total.Volume,
                total.Weight, calculationData, null, skipOpenShells);
            return true;
        }
    }
}
