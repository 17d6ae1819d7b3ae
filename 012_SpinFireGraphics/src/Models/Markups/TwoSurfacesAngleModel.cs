/*
 * Angle markup defined by three surface points plus an insert point. Create copies the points and
 * calculation type into a TwoSurfacesAngleData, builds the model with MarkupType.TwoSurfacesAngle
 * and calls Initialize; the constructor alone does not initialize. UpdateParameters writes the
 * angle back into that same data object.
 */
namespace SpinFire.Graphics.Models.Markups;

using IO.Data.Markups;
using IO.Data.Markups.Angular;
using LinearAlgebra.Primitives;

public class TwoSurfacesAngleModel : AngleModel
{
   #region Fields
   private readonly TwoSurfacesAngleData _twoSurfacesAngleData;
   #endregion

   #region Methods

   protected override void UpdateParameters()
   {
      // The points are copied into locals because AngleBetweenThreePoints takes ref arguments,
      // which properties cannot supply.
      var firstPoint = _twoSurfacesAngleData.FirstPoint;
      var secondPoint = _twoSurfacesAngleData.SecondPoint;
      var thirdPoint = _twoSurfacesAngleData.ThirdPoint;
      _twoSurfacesAngleData.Angle = Point3D.AngleBetweenThreePoints(ref firstPoint, ref secondPoint, ref thirdPoint);
   }
   #endregion

   #region Factory

   public static TwoSurfacesAngleModel Create(GraphicsModel graphicsModel, in Point3D firstPoint, in Point3D secondPoint, in Point3D thirdPoint, in Point3D insertPoint, CalculationType calculationType)
   {
      var twoSurfacesAngleData = new TwoSurfacesAngleData
      {
         FirstPoint = firstPoint,
         SecondPoint = secondPoint,
         ThirdPoint = thirdPoint,
         InsertPoint = insertPoint,
         CalculationType = calculationType,
      };
      var model = new TwoSurfacesAngleModel(graphicsModel, twoSurfacesAngleData);
      model.Initialize();
      return model;
   }
   #endregion

   #region Constructors

   /// <summary>
   /// Keeps a typed reference to the same data object handed to the base, so UpdateParameters can
   /// reach the three points and Angle.
   /// </summary>
   public TwoSurfacesAngleModel(GraphicsModel graphicsModel, TwoSurfacesAngleData twoSurfacesAngleData) : base(MarkupType.TwoSurfacesAngle, graphicsModel, twoSurfacesAngleData) =>
      _twoSurfacesAngleData = twoSurfacesAngleData;
   #endregion

}
