namespace SpinFire.Graphics.Models.Markups;

using HPS;

using SpinFire.Graphics.Models.Markups.Graphics;

using IO.Data.Markups.Linear;

using LinearAlgebra.Primitives;

using Visualize.Utilities;

/// <summary>
/// The markup model of a distance from an arc center to an item
/// </summary>
public abstract partial class ArcCenterToItemModel<TArcCenterToItemData> : DistanceModel
    where TArcCenterToItemData : ArcCenterToItemData
{
    private static Point3D GetAnchorPoint2(TArcCenterToItemData arcCenterToItemData, out Point3D? preAnchor)
    {
        // No pre-anchor exists for this kind of markup; the second anchor is used exactly as
        // stored.
        preAnchor = null;
        return arcCenterToItemData.AnchorPoint2;
    }

    #region - Private methods

    /// <summary>
    /// Without a relative coordinate system, points pass through unchanged. This method converts
    /// world to local, despite its name.
    /// </summary>
    private Point RelativeToAbsoluteCoordinate(Point relativePoint)
        => RelativeCoordinateSystem == null ? relativePoint : RelativeCoordinateSystem.TransformPointFromGlobalToRelativeCoordinateSystem(relativePoint);

    /// <summary>
    /// When RelativeCoordinateSystem is null, the vector is returned unchanged.
    /// </summary>
    private Vector AbsoluteToRelativeCoordinate(Vector v) 
        => RelativeCoordinateSystem?.TransformPointFromGlobalToRelativeCoordinateSystem(v) ?? v;

    /// <summary>
    /// The measured segment runs from the arc's centerline (through the arc centre, anchor 1, along
    /// the arc's perpendicular vector) to the item: its item end becomes anchor 2, both ends the
    /// coplanar anchors, and a pre-anchor, when the item gives one, the start of anchor 2's leader.
    /// </summary>
    private void UpdateAnchor2()
    {
        Point3D arcCenter = _arcCenterToItemData.AnchorPoint1;
        _newAnchor = ClosestSegmentFromCenterline(_arcCenterToItemData, arcCenter, arcCenter + _arcCenterToItemData.PerpendicularArc1Vector, out Point3D? preAnchor);
        RelativeAnchorPoint2 = RelativeToAbsoluteCoordinate(_newAnchor[1].ToHpsPoint());
        RelativeCoplanarAnchorPoint1 = RelativeToAbsoluteCoordinate(_newAnchor[0].ToHpsPoint());
        RelativeCoplanarAnchorPoint2 = RelativeAnchorPoint2;
        RelativePreAnchorPoint2 = preAnchor.HasValue ? RelativeToAbsoluteCoordinate(preAnchor.Value.ToHpsPoint()) : null;
    }

    #endregion

    #region - DistanceModel overrides

    /// <summary>
    /// Get the closest segment from the arc centerline to the item
    /// </summary>
    protected abstract Point3D[] ClosestSegmentFromCenterline(TArcCenterToItemData arcCenterToItemData,
        in Point3D arcCenter, in Point3D arcCenterlinePoint, out Point3D? preAnchor);

    /// <summary>
    /// <see cref="MarkupModel.CreateMarkupGraphicsModel"/>
    /// </summary>
    protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
    {
        // The second anchor is worked out before the base method builds the graphics, so the
        // drawing uses the current anchor.
        UpdateAnchor2();

        return base.CreateMarkupGraphicsModel(graphicsView);
    }

    #endregion

    #region - MarkupModel overrides

    /// <summary>
    /// <see cref="MarkupModel.UpdateRelativeCoordinates"/>
    /// </summary>
    protected override void UpdateRelativeCoordinates()
    {
        base.UpdateRelativeCoordinates();

        // The perpendicular vector is converted after the base has updated its coordinates, so it
        // uses the same coordinate system.
        _perpendicularArc1VectorPosition = AbsoluteToRelativeCoordinate(_arcCenterToItemData.PerpendicularArc1Vector.ToHpsVector());
    }

    /// <summary>
    /// <see cref="MarkupModel.Initialize"/>
    /// </summary>
    public override void Initialize()
    {
        // The anchor has to be set before base initialization, which may create graphics from it.
        UpdateAnchor2();
        base.Initialize();
    }

    #endregion

    #region - Constructors

    /// <summary>
    /// A constructor with a <see cref="ArcCenterToItemData"/>
    /// </summary>
    /// <param name="markupType">A type markup</param>
    /// <param name="graphicsModel">A graphics model</param>
    /// <param name="arcCenterToItemData">A arc center to item data</param>
    /// <param name="canBeRelativeToCoordinateSystem">True if the distance can be relative to a coordinate system</param>
    /// <param name="relativeCoordinateSystem">A relative coordinate system to base the distance on</param>
    protected ArcCenterToItemModel(MarkupModel.MarkupType markupType, GraphicsModel graphicsModel,
        TArcCenterToItemData arcCenterToItemData, bool canBeRelativeToCoordinateSystem = true,
        CoordinateSystemModel relativeCoordinateSystem = null)
        : base(markupType, graphicsModel, arcCenterToItemData, canBeRelativeToCoordinateSystem,
            relativeCoordinateSystem)
    {
        _arcCenterToItemData = arcCenterToItemData;
    }

    #endregion

    #region - Private attributes

    /// <summary>
    /// The arc center to item data
    /// </summary>
    private readonly TArcCenterToItemData _arcCenterToItemData;

    /// <summary>
    /// The calculated anchors
    /// </summary>
    private Point3D[] _newAnchor;

    /// <summary>
    /// The perpendicular arc 1 vector relative to the coordinate system
    /// </summary>
    private Vector _perpendicularArc1VectorPosition;

    #endregion
}
