using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// The result of a physical property (mass property) calculation on the picked items, with the point on
    /// their surface nearest the pick, where the markup is anchored.
    /// </summary>
    public class ProximityToSurfaceInformation
    {
        /// <summary>False when the calculation failed; the values are then not to be shown.</summary>
        public bool IsSuccessful { get; set; }

        /// <summary>The point on the surface the markup stands on.</summary>
        public Point3D MarkupPositionPoint { get; set; }

        public Point3D CenterOfMass { get; set; }

        /// <summary>Surface area derived from the geometry.</summary>
        public double DerivedSurface { get; set; }

        /// <summary>Volume derived from the geometry.</summary>
        public double DerivedVolume { get; set; }

        /// <summary>Weight, dependent on the volume and the material density.</summary>
        public double DependentWeight { get; set; }
    }
}
