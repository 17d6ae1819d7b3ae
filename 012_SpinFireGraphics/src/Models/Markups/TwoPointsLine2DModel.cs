namespace SpinFire.Graphics.Models.Markups;

using System.Windows;

using IO.Data.Markups.Shapes;

using LinearAlgebra.Primitives;

/// <summary>
/// A model of a two-points line markup shape
/// </summary>
public class TwoPointsLine2DModel : Polyline2DModel
{
    #region - MarkupModel overrides

    /// <summary>
    /// <see cref="MarkupModel.UpdateName"/>
    /// </summary>
    protected override void UpdateName()
    {
        // The name comes from the application resources. TryFindResource returns null when the key
        // is missing, and ToString on that null would throw.
        Name = Application.Current.TryFindResource("Line").ToString();
    }

    #endregion

    #region - Factory

    /// <summary>
    /// <see cref="TwoPointsLine2DModel"/> factory
    /// </summary>
    public static TwoPointsLine2DModel Create(Graphics2DModel graphics2DModel,
        in Point3D insertPoint, Point3D[] linePoints)
    {
        TwoPointsLine2DData twoPointsLine2DData = new TwoPointsLine2DData
        {
            InsertPoint = insertPoint, Points = linePoints
        };

        TwoPointsLine2DModel twoPointsLine2DModel = new TwoPointsLine2DModel(graphics2DModel, twoPointsLine2DData);
        // Initialize has to run after construction, so the graphics and the name are set up before
        // the model is used.
        twoPointsLine2DModel.Initialize();
        return twoPointsLine2DModel;
    }

    #endregion

    #region - Constructors

    /// <summary>
    /// A constructor with a polyline data
    /// </summary>
    /// <param name="graphics2DModel">A graphics 2D model</param>
    /// <param name="twoPointsLine2DData">A 2D two point line location data</param>
    public TwoPointsLine2DModel(Graphics2DModel graphics2DModel, TwoPointsLine2DData twoPointsLine2DData)
        : base(MarkupType.TwoPointsLine2D, graphics2DModel, twoPointsLine2DData)
    { }

    #endregion
}
