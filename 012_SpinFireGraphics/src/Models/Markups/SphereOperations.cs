namespace SpinFire.Graphics.Models.Markups;

using LinearAlgebra.Primitives;

/// <summary>
/// Moves and resizes the sphere a physical-properties markup shows. The key is the sphere's
/// graphics; without one nothing changes and false is returned.
/// </summary>
internal static class SphereOperations
{
   internal struct Parameters
   {
      public Point3D Center;
      public double Radius;
      public bool IsAreaVisible;
      public double Distance;

      public Parameters(Point3D center, double radius, bool isAreaVisible, double distance)
      {
         Center = center;
         Radius = radius;
         IsAreaVisible = isAreaVisible;
         Distance = distance;
      }
   }

   public static bool Translate(nint key, Vector3D offset, ref Parameters parameters)
   {
      if (key == 0)
         return false;
      parameters.Center += offset;
      return true;
   }

   /// <summary>
   /// The offset drags the handle that sits on the sphere at Center + (Radius, 0, 0); the new
   /// radius is the handle's distance from the center. A drag onto the center is refused.
   /// </summary>
   public static bool Scale(nint key, Vector3D offset, ref Parameters parameters)
   {
      double radius = (new Vector3D(parameters.Radius, 0, 0) + offset).Length();
      if (key == 0 || radius <= 0)
         return false;
      parameters.Radius = radius;
      return true;
   }
}
