namespace SpinFire.Graphics.Models.Markups.Linear;

using IO.Data.Markups.Circular;

/// <summary>
/// A circular arc markup model is identical to an arc dimension markup model
/// </summary>
public class CircularArcModel : ArcDimensionModel
{
    #region - Constructors

    /// <summary>
    /// A constructor with arc location data
    /// </summary>
    public CircularArcModel(GraphicsModel graphicsModel, CircularArcData circularArcData)
        : base(MarkupType.ArcDimension, graphicsModel, circularArcData)
    { }

    #endregion
}
