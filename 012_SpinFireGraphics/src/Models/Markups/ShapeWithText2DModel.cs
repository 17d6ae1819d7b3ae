/*
 * Draws a 2D shape with its name as text inside it. The text box is the shape's size minus the
 * line weight, and a derived class supplies the outline graphics. Each style setter writes to the
 * shared data and pushes the change to existing Shape2DGraphicsModel items, but only when the
 * value really differs, so assigning the same value does no redraw work. After the base class
 * applies scale, rotation and position, a transform update also resizes the text box.
 */
namespace SpinFire.Graphics.Models.Markups;

using System.Windows.Media;

using HPS;

using Common.Utilities;

using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;

using IO.Data.Markups;
using IO.Data.Markups.Shapes;
using LinePattern = IO.Data.Markups.Shapes.LinePattern;

using Interfaces;

using LinearAlgebra.Primitives;

using Visualize.Utilities;

/// <summary>
/// The markup model of a shape with text surrounded by it
/// </summary>
public abstract class ShapeWithText2DModel : Transformable2DModel, ILine2DModel, IClosedPolyline2DModel
{
    #region - Public api

    #region - Properties

    /// <summary>
    /// <see cref="ShapeWithText2DData.Weight"/>
    /// </summary>
    public float Weight
    {
        // The stored weight is cast to float for the graphics calls.
        get => (float)_shapeWithText2DData.Weight;
        set
        {
            // A value within 1e-9 of the stored weight counts as unchanged, so rounding noise does
            // not trigger a line update.
            if (Math3DUtilities.Equal(_shapeWithText2DData.Weight, value, 1e-9f))
            {
                return;
            }

            _shapeWithText2DData.Weight = value;
            // Weight and pattern are always reapplied together, through the shared line-parameter
            // update.
            UpdateLineParameters();
        }
    }

    /// <summary>
    /// <see cref="ShapeWithText2DData.Pattern"/>
    /// </summary>
    public LinePattern Pattern
    {
        get => _shapeWithText2DData.Pattern;
        set
        {
            if (_shapeWithText2DData.Pattern == value)
            {
                return;
            }

            _shapeWithText2DData.Pattern = value;
            UpdateLineParameters();
        }
    }

    /// <summary>
    /// <see cref="ShapeWithText2DData.PenColor"/>
    /// </summary>
    public Color PenColor
    {
        get => _shapeWithText2DData.PenColor;
        set
        {
            if (_shapeWithText2DData.PenColor == value)
            {
                return;
            }

            _shapeWithText2DData.PenColor = value;

            // Only the outline color changes on existing items; weight and pattern are left as
            // they are.
            DoActionOnMarkupGraphicItemModel<Shape2DGraphicsModel>(
                shapeWithText2DGraphicsModel => shapeWithText2DGraphicsModel.SetLinesColor(value));
        }
    }

    /// <summary>
    /// <see cref="ShapeWithText2DData.BrushColor"/>
    /// </summary>
    public Color BrushColor
    {
        get => _shapeWithText2DData.BrushColor;
        set
        {
            if (_shapeWithText2DData.BrushColor == value)
            {
                return;
            }

            _shapeWithText2DData.BrushColor = value;

            // Existing shape items get the new fill here; graphics created later read BrushColor
            // from the data.
            DoActionOnMarkupGraphicItemModel<Shape2DGraphicsModel>(
                shapeWithText2DGraphicsModel => shapeWithText2DGraphicsModel.SetFillColor(value));
        }
    }

    #endregion

    #region - ShapeModel overrides

    /// <summary>
    /// Because a ShapeWithText2D supports a title, setting title in the notes popup is allowed.
    /// </summary>
    public override bool IsTitleEditable
    {
        // Always editable, whatever the shape's state.
        get => true;
    }

    #endregion

    #endregion

    #region - Overridden methods

    /// <summary>
    /// Update a shape-with-text line parameters
    /// </summary>
    /// <param name="shapeWithText2DGraphicsModel"> A shape-with-text graphics model</param>
    protected virtual void UpdateLineParameters(Shape2DGraphicsModel shapeWithText2DGraphicsModel)
    {
        // Both line ends are drawn without caps. Derived classes can override how weight and
        // pattern reach each item.
        shapeWithText2DGraphicsModel.SetLineParameters(Weight, CapStyle.NoCap, CapStyle.NoCap, Pattern);
    }

    #endregion

    #region - Private methods

    /// <summary>
    /// Update a shape-with-text line parameters
    /// </summary>
    protected void UpdateLineParameters()
    {
        // Runs the per-item overload on every Shape2DGraphicsModel in the markup's graphics.
        DoActionOnMarkupGraphicItemModel<Shape2DGraphicsModel>(UpdateLineParameters);
    }

    #endregion

    #region - MarkupModel overrides

    /// <summary>
    /// <see cref="Transformable2DModel.CreateMarkupGraphicsModel"/>
    /// </summary>
    protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
    {
        // The base Transformable2DModel version is not called, so its stored graphics model stays
        // unset. UpdateTransform then adopts whichever graphics model it is handed.
        MarkupGraphicsModel markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);

        // First draw the text
        RectangleTextGraphicsModel rectangleTextGraphicsModel = new RectangleTextGraphicsModel(graphicsView, markupGraphicsModel.MarkupSegment,
            Name, NoteFont, NoteColor, Width - Weight, Height - Weight,
            RichTextGraphicModel.TextVecticalAlignment.Center);
        // The text box is inset by the line weight: Width 100, Height 50 and Weight 2 give a 98 by
        // 48 text area.
        rectangleTextGraphicsModel.DrawText(graphicsView);
        markupGraphicsModel.Items.Add(rectangleTextGraphicsModel);

        // Then draw the shape around the text
        Shape2DGraphicsModel shapeWithText2DGraphicsModel = CreateShapeWithText2DGraphicsModel(graphicsView.GraphicsModel,
            markupGraphicsModel);
        // The outline uses the full Width and Height while the text uses the inset size; line
        // style and both colors then come from the data.
        shapeWithText2DGraphicsModel.Draw(Width, Height);
        UpdateLineParameters(shapeWithText2DGraphicsModel);
        shapeWithText2DGraphicsModel.SetLinesColor(PenColor);
        shapeWithText2DGraphicsModel.SetFillColor(BrushColor);
        markupGraphicsModel.Items.Add(shapeWithText2DGraphicsModel);

        return markupGraphicsModel;
    }

    /// <summary>
    /// <see cref="MarkupModel.OnNameChanged"/>
    /// </summary>
    public override void OnNameChanged()
    {
        // A rename replaces the text on every text item and leaves the shape graphics untouched.
        DoActionOnMarkupGraphicItemModel<RectangleTextGraphicsModel>(rectangleTextGraphicsModel =>
            rectangleTextGraphicsModel.Text = Name);
    }

    /// <summary>
    /// <see cref="Transformable2DModel.UpdateTransform"/>
    /// </summary>
    public override bool UpdateTransform(MarkupGraphicsModel markupGraphicsModel = null)
    {
        // If the base finds no graphics model, it returns false and the text is not resized.
        if (!base.UpdateTransform(markupGraphicsModel))
        {
            return false;
        }

        // Keeps the same weight inset used at creation, so the text follows the new size.
        DoActionOnMarkupGraphicItemModel<RectangleTextGraphicsModel>(rectangleTextGraphicsModel =>
            rectangleTextGraphicsModel.SetSize(Width - Weight, Height - Weight));

        return true;
    }

    /// <summary>
    /// <see cref="MarkupModel.InitializeDefaultMarkupData"/>
    /// </summary>
    public override void InitializeDefaultMarkupData(MarkupData markupData, GraphicsModel graphicsModel)
    {
        (markupData as ShapeWithText2DData).Initialize(graphicsModel.MarkupLineColor,
            graphicsModel.LabelsTextFont.FontData, graphicsModel.LabelsTextFont.ToString(), graphicsModel.LabelsTextColor,
            ((Graphics2DModel)graphicsModel).ShapeBackgroundColor);
    }

    #endregion

    #region - Protected methods

    /// <summary>
    /// The item returned must be a Shape2DGraphicsModel, because the style setters and line updates
    /// look items up by that type.
    /// </summary>
    protected abstract Shape2DGraphicsModel CreateShapeWithText2DGraphicsModel(GraphicsModel graphicsModel, MarkupGraphicsModel markupGraphicsModel);

    #endregion

    #region - Private attributes

    /// <summary>
    /// The shape-with-text data
    /// </summary>
    private ShapeWithText2DData _shapeWithText2DData;

    #endregion

    #region - Constructors

    /// <summary>
    /// Initializes <see cref="ShapeWithText2DModel"/>
    /// </summary>
    protected ShapeWithText2DModel(MarkupType markupType, Graphics2DModel graphics2DModel, ShapeWithText2DData shapeWithText2DData)
        : base(markupType, graphics2DModel.MarkupsModel.ShapesModel, shapeWithText2DData)
    {
    // Holds the same data object passed to the base, so these setters change the data the base
    // class reads.
    _shapeWithText2DData = shapeWithText2DData;
    }

    #endregion
}
