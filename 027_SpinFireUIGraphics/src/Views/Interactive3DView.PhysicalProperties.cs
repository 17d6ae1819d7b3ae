using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.UI.Graphics.Views
{
    public partial class Interactive3DView
    {
        /// <summary>
        /// Hands the measured values to the physical properties operator and starts it; the markup is
        /// anchored where the context menu closed.
        /// </summary>
        internal void CalculatePhysicalProperties(PhysicalProperty property, PhysicalPropertiesResults results,
            PhysicalPropertiesData.PhysicalPropertiesCalculationData physicalPropertiesCalculationData,
            PhysicalPropertiesData.SelectedMaterial[] selectedMaterials, bool? skipOpenShells)
        {
            var anchor = Graphics3DView.WorldPointOnContextMenuClose;
            _operatorManager._physicalPropertiesOperatorParameters.ProximityToSurfaceInformation = new ProximityToSurfaceInformation
            {
                IsSuccessful = true,
                MarkupPositionPoint = new LinearAlgebra.Primitives.Point3D(anchor.x, anchor.y, anchor.z),
                CenterOfMass = results.GravityCenter,
                DerivedSurface = results.SurfaceArea,
                DerivedVolume = results.IsVolumeComputed ? results.Volume : 0,
                DependentWeight = results.Weight
            };
            BeginPhysicalPropertiesMarkup(property, null, physicalPropertiesCalculationData, selectedMaterials, skipOpenShells);
        }
    }
}
