/*
 * Holds the display state of a sphere markup: a material map keyed by material key plus one
 * SphereOperations.Parameters value carrying center, radius, distance and area visibility.
 * Translate and Scale hand that value to SphereOperations by reference, so their changes land in
 * this object's own copy, and their bool result is passed back unchanged.
 */
namespace SpinFire.Graphics.Models.Markups;

using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using static IO.Data.Markups.Linear.PhysicalPropertiesData;
using LinearAlgebra.Primitives;

internal partial class SphereDisplayData
{
   private readonly Dictionary<string, SelectedMaterial> _materialList;
   private readonly double _height;
   private SphereOperations.Parameters _parameters;

   public Dictionary<string, SelectedMaterial> MaterialList => _materialList;

   public double Radius => _parameters.Radius;

   public double Distance => _parameters.Distance;

   public double Height => _height;

   public bool IsAreaVisible => _parameters.IsAreaVisible;

   public Point3D Center => _parameters.Center;

   public bool Translate(nint key, Vector3D offset)
   {
      return SphereOperations.Translate(key, offset, ref _parameters);
   }

   public bool Scale(nint key, Vector3D offset)
   {
      return SphereOperations.Scale(key, offset, ref _parameters);
   }

   public SphereDisplayData(SelectedMaterial[] materialList = null)
   {
      _materialList = new Dictionary<string, SelectedMaterial>();
      // A null list leaves the map empty, entries with a null or empty key are skipped, and a
      // repeated key keeps the last material because AddMaterial assigns by index.
      materialList?.Where(a => !string.IsNullOrEmpty(a.MaterialKey)).Apply(AddMaterial);

      _parameters = default;
   }

   /// <summary>
   /// The chained constructor fills the material map first and then this body replaces its default
   /// parameters; Height stays 0 here.
   /// </summary>
   public SphereDisplayData(SphereOperations.Parameters parameters, SelectedMaterial[] materialList) : this(materialList)
   {
      _parameters = parameters;
   }

   public SphereDisplayData(Point3D center, double radius, bool isAreaVisible, double distance, double height, SelectedMaterial[] materialList) : this(materialList)
   {
      // Height is kept outside the parameters struct, so Translate and Scale never change it.
      _height = height;
      _parameters = new SphereOperations.Parameters(center, radius, isAreaVisible, distance);
   }

   private void AddMaterial(SelectedMaterial material)
   {
      MaterialList[material.MaterialKey] = material;
   }
}
