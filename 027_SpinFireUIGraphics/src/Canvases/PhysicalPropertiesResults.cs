using SpinFire.LinearAlgebra.Primitives;
using static SpinFire.IO.Data.Markups.Linear.PhysicalPropertiesData;

namespace SpinFire.UI.Graphics.Canvases
{
    /// <summary>
    /// The measured physical properties the canvas hands to each of its views.
    /// </summary>
    public class PhysicalPropertiesResults
    {
        public Point3D GravityCenter { get; }
        public double SurfaceArea { get; }
        public bool IsVolumeComputed { get; }
        public double Volume { get; }
        public double Weight { get; }
        public SelectedMaterial[] SelectedMaterials { get; }

        public PhysicalPropertiesResults(in Point3D gravityCenter, double surfaceArea, bool isVolumeComputed, double volume, double weight, SelectedMaterial[] selectedMaterials)
        {
            GravityCenter = gravityCenter;
            SurfaceArea = surfaceArea;
            IsVolumeComputed = isVolumeComputed;
            Volume = volume;
            Weight = weight;
            SelectedMaterials = selectedMaterials;
        }
    }
}
