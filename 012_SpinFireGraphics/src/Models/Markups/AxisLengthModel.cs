/*
 * Axis length dimension owned by a BoundingBoxModel, showing the distance between two anchor
 * points for one axis type. Create assigns the parent before Initialize. Hyperlink, comments,
 * length unit, decimal places and display units are all read from or forwarded to the parent.
 * While the parent is calculating, the label shows a placeholder instead of the length, and
 * OnIsCalculatingChanged and ChangeAxisCoordinates refresh text and graphics as the box changes.
 */
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using System.Windows;

namespace SpinFire.Graphics.Models.Markups;

public class AxisLengthModel : DistanceModel
{
    private readonly AxisLengthData _axisLengthData;

    public override bool HasListEntry => false; // Set to False because additional markup data will always be shown under markup

    /// <summary>
    /// Declared nullable, but the overrides below dereference it with !, so it must be set before
    /// they are used.
    /// </summary>
    public BoundingBoxModel? Parent { get; set; }

    public override string? Hyperlink
    {
        get => Parent!.Hyperlink;
        set
        {
            // The update notification fires only when the parent's value actually changes.
            if (Parent!.Hyperlink != value)
            {
                Parent.Hyperlink = value;
                HyperlinkUpdated();
            }
        }
    }

    public override string? Comments
    {
        get => Parent!.Comments;
        set
        {
            if (Parent!.Comments != value)
            {
                Parent.Comments = value;
                CommentsUpdated();
            }
        }
    }

    public static AxisLengthModel Create(Graphics3DModel graphics3DModel,
        Point3D anchorPoint1, Point3D anchorPoint2, Point3D insertPoint,
        DistanceType axisType, BoundingBoxModel boundingBoxModel)
    {
        var data = new AxisLengthData
        {
            AnchorPoint1 = anchorPoint1,
            AnchorPoint2 = anchorPoint2,
            InsertPoint = insertPoint,
            AxisType = axisType,
        };

        // The parent is set in the initializer so it is already in place when Initialize runs.
        var model = new AxisLengthModel(graphics3DModel, data)
        {
            Parent = boundingBoxModel,
        };
        model.Initialize();
        return model;
    }

    protected override void UpdateName()
    {
        // A null parent counts as not calculating. The length is the distance between the relative
        // anchors, so (0,0,0) and (3,4,0) give 5, which is then formatted with the axis type.
        Name = Parent?.IsCalculating ?? false ? $"{Application.Current.TryFindResource("Calculating")}..." :
            MarkupUtilities.FormatDistance(MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits,
            (RelativeAnchorPoint1 - RelativeAnchorPoint2).Length(), _axisLengthData.AxisType, DecimalPlaces);
    }

    /// <summary>
    /// Called when the parent's calculating state flips, so the text switches between the
    /// placeholder and the length.
    /// </summary>
    /// <summary>Puts the axis on new end points (its box was worked out anew) and draws it again.</summary>
    public void ChangeAxisCoordinates(Point3D anchorPoint1, Point3D anchorPoint2)
    {
        _axisLengthData.AnchorPoint1 = anchorPoint1;
        _axisLengthData.AnchorPoint2 = anchorPoint2;
        // Rebuilds the graphics so the dimension follows the new end points.
        UpdateGraphicsModels();
    }

    public void OnIsCalculatingChanged()
    {
        // The name is rebuilt before the redraw, so the text box shows the new text.
        UpdateName();
        RedrawTextBox();
    }

    public override void UpdateLength(LengthUnit lengthUnit) => Parent!.SetLengthUnit(lengthUnit);

    public override void UpdateDecimalPlaces(int decimalPlaces) => Parent!.SetDecimalPlaces(decimalPlaces);

    public override void UpdateDisplayUnits(bool displayUnits) => Parent!.SetDisplayUnits(displayUnits);

    protected override MarkupTextModel CreateMarkupNoteText(MarkupGraphicsModel markupGraphicsModel, GraphicsView graphicsView,
        IconModel? iconModel = null, bool setDepthRange = true)
    {
        // The coordinates count as global when there is no coordinate systems model, the parent
        // has no relative system, or that system is the global one.
        var isGlobalCoordinateSystem = MarkupGroupModel.GraphicsModel.MarkupsModel.CoordinateSystemsModel is null
                    || Parent!.RelativeCoordinateSystem is null
                    || Parent.RelativeCoordinateSystem == MarkupGroupModel.GraphicsModel.MarkupsModel.CoordinateSystemsModel.GlobalCoordinates;

        // For a relative system, a triad icon is attached to the note text.
        return isGlobalCoordinateSystem ? base.CreateMarkupNoteText(markupGraphicsModel, graphicsView, iconModel) :
            base.CreateMarkupNoteText(markupGraphicsModel, graphicsView, new TriadIconModel());
    }

    public AxisLengthModel(Graphics3DModel graphics3DModel, AxisLengthData axisLengthData)
        : base(MarkupType.AxisLength, graphics3DModel, axisLengthData, false)
    {
        _axisLengthData = axisLengthData;
    }
}
