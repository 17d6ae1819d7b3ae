using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;
using static SpinFire.IO.Data.Markups.Linear.PhysicalPropertiesData;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>The physical properties of an assembly item (or of a sum of items), in model units.</summary>
    public class PhysicalProperties
    {
        public double Volume { get; set; }
        public double Weight { get; set; }
        public double Area { get; set; }
        public Point3D CenterOfMass { get; set; }

        /// <summary>True when the volume comes from closed geometry, so it bounds a solid.</summary>
        public bool IsTrueVolume { get; set; }
    }

    /// <summary>Centre of mass, volume and surface area measured on one component.</summary>
    public readonly struct PhysicalPropertiesValues
    {
        public Point3D CenterOfMass { get; }
        public double Volume { get; }
        public bool IsValid { get; }
        public double SurfaceArea { get; }

        public PhysicalPropertiesValues(Point3D centerOfMass, double volume, bool isValid, double surfaceArea)
        {
            CenterOfMass = centerOfMass;
            Volume = volume;
            IsValid = isValid;
            SurfaceArea = surfaceArea;
        }
    }

    /// <summary>The values an item last computed, kept until the item's geometry changes.</summary>
    public readonly struct CachedPhysicalPropertiesCalculationResult
    {
        public readonly PhysicalPropertiesValues value;
        public readonly bool? includeChildren;

        public CachedPhysicalPropertiesCalculationResult(PhysicalPropertiesValues value, bool? includeChildren)
        {
            this.value = value;
            this.includeChildren = includeChildren;
        }
    }

    /// <summary>The physical properties of one component with the materials they were weighed with, keyed by material key.</summary>
    public struct ComponentPhysicalProperties
    {
        public Point3D CenterOfMass { get; private set; }
        public double SurfaceArea { get; private set; }
        public bool IsValid { get; private set; }
        public double Volume { get; private set; }
        public double Weight { get; private set; }
        public Dictionary<string, SelectedMaterial> MaterialUsed { get; }

        public ComponentPhysicalProperties(SelectedMaterial[] materials)
        {
            this = default;
            MaterialUsed = new Dictionary<string, SelectedMaterial>();
            foreach (var material in materials ?? new SelectedMaterial[0]) MaterialUsed[material.MaterialKey ?? string.Empty] = material;
        }

        public ComponentPhysicalProperties(Point3D centerOfMass, double surfaceArea, bool isValid, double volume, double weight, SelectedMaterial[] materials)
            : this(materials)
        {
            CenterOfMass = centerOfMass;
            SurfaceArea = surfaceArea;
            IsValid = isValid;
            Volume = volume;
            Weight = weight;
        }

        /// <summary>Weight follows from the volume and the density of the first material that has one.</summary>
        public ComponentPhysicalProperties(PhysicalPropertiesValues values, SelectedMaterial[] materials)
            : this(values.CenterOfMass, values.SurfaceArea, values.IsValid, values.Volume, 0, materials)
        {
            Weight = Volume * (MaterialUsed.Values.FirstOrDefault(m => m.MaterialDensity.HasValue).MaterialDensity ?? 0);
        }

        /// <summary>
        /// Measures the exact B-rep of the exchange entity. The measuring engine is the CAD exchange library's; the
        /// HPS stand-in carries none, so nothing is measured there and the values stay as they were.
        /// </summary>
        public void SetNewProperties(nint exchangeEntity, Vector3D scale) { }

        /// <summary>As <see cref="SetNewProperties"/>, from the entity's tessellation.</summary>
        public void SetNewPropertiesFromTessellation(nint exchangeEntity, Vector3D scale) { }
    }

    /// <summary>A component's physical properties with how they were calculated and whether the volume was verified.</summary>
    public readonly struct ComponentPhysicalPropertiesDetails
    {
        public ComponentPhysicalProperties Properties { get; }
        public PhysicalPropertiesCalculationData CalculationData { get; }
        public AssemblyItemModel.VolumeVerificationState VerificationState { get; }
        public bool? UpdateImmediately { get; }

        public ComponentPhysicalPropertiesDetails(ComponentPhysicalProperties properties, PhysicalPropertiesCalculationData calculationData,
            AssemblyItemModel.VolumeVerificationState verificationState, bool? updateImmediately)
        {
            Properties = properties;
            CalculationData = calculationData;
            VerificationState = verificationState;
            UpdateImmediately = updateImmediately;
        }
    }
}
