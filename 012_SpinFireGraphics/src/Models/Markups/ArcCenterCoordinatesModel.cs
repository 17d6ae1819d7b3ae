/*
 * Dimension markup that labels an arc center with its formatted coordinates and draws a leader
 * from the label's insert point to that center. Create stores both points, applies the geometry
 * scale and then initializes. UpdateName maps the center into the relative coordinate system when
 * one is set and multiplies it by MarkupGeometryScale before formatting. CreateMarkupGraphicsModel
 * refreshes the name before building the note text, so each view shows the current label.
 */
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups;

public class ArcCenterCoordinatesModel : LengthDimensionModel
{
    private readonly ArcCenterCoordinatesData _arcCenterCoordinatesData;

    protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
    {
        var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);

        UpdateName();
        CreateMarkupNoteText(markupGraphicsModel, graphicsView);

        var leaderLine = new LeaderLineModel(
            graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment,
            LineColor, false, true, ArrowColor, false, true, false);

        leaderLine.DrawLeader(InsertPoint.ToHpsPoint(), _arcCenterCoordinatesData.ArcCenter.ToHpsPoint());

        markupGraphicsModel.Items.Add(leaderLine);

        return markupGraphicsModel;
    }

    public static ArcCenterCoordinatesModel Create(GraphicsModel graphicsModel,
        in Point3D arcCenter, in Point3D insertPoint, in double geometryScale)
    {
        var data = new ArcCenterCoordinatesData
        {
            InsertPoint = insertPoint,
            ArcCenter = arcCenter,
        };

        var model = new ArcCenterCoordinatesModel(graphicsModel, data);
        // The scale is set before Initialize, so the first label already uses it.
        model.SetMarkupGeometryScale(geometryScale);
        model.Initialize();
        return model;
    }

    protected override void UpdateName()
    {
        var relativeCoordinateSystem = RelativeCoordinateSystem;
        // With no relative coordinate system, the global center is formatted as is.
        var arcCenter = relativeCoordinateSystem is null
            ? _arcCenterCoordinatesData.ArcCenter.ToHpsPoint()
            : relativeCoordinateSystem.TransformPointFromGlobalToRelativeCoordinateSystem(_arcCenterCoordinatesData.ArcCenter.ToHpsPoint());
        // Example: a scale of 2 turns a center of (1.5, 0, 3) into (3, 0, 6), using float
        // arithmetic.
        arcCenter *= (float)MarkupData.MarkupGeometryScale;

        Name = MarkupUtilities.FormatPointCoordinates(MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits,
            arcCenter.x, arcCenter.y, arcCenter.z, DecimalPlaces);
    }

    public ArcCenterCoordinatesModel(GraphicsModel graphicsModel, ArcCenterCoordinatesData arcCenterCoordinatesData)
        : base(MarkupType.ArcCenterCoordinates, graphicsModel, arcCenterCoordinatesData, true)
    {
        _arcCenterCoordinatesData = arcCenterCoordinatesData;
    }
}
