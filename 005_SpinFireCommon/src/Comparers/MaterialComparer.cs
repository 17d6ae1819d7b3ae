/*
 * Matches material view models by reference or by equal Name and DensityString, and hashes those
 * same two strings so matching items share a hash.
 */
using System.Collections.Generic;
using SpinFire.Common.ViewModels;
using SpinFire.Core;
namespace SpinFire.Common.Comparers
{
    public class MaterialComparer : IEqualityComparer<MaterialViewModel>
    {
        public bool Equals(MaterialViewModel? firstMaterial, MaterialViewModel? secondMaterial)
        {
            // A null argument reads as a null Name and DensityString, so it matches a material
            // whose two strings are both null.
            return firstMaterial == secondMaterial
                || (firstMaterial?.DensityString == secondMaterial?.DensityString
                && firstMaterial?.Name == secondMaterial?.Name);
        }
        
        public int GetHashCode(MaterialViewModel material)
        {
            unchecked
            {
                return ((material.Name?.GetHashCode() ?? 0) * 397) ^ (material.DensityString?.GetHashCode() ?? 0);
            }
        }
    }
}
