/*
 * Left callout markup whose graphics hold two items: a text box showing the markup's Name and the
 * callout outline drawn around it. CreateMarkupGraphicsModel replaces the inherited drawing path
 * to build both. It adds the text first, then the shape from CreateShapeWithText2DGraphicsModel
 * with line weight, pen color and fill color applied.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class LeftCallout2DModel : ShapeWithText2DModel
    {
        #region Methods

        /// <inheritdoc />
        protected override Shape2DGraphicsModel CreateShapeWithText2DGraphicsModel(GraphicsModel graphicsModel, MarkupGraphicsModel markupGraphicsModel) => new LeftCallout2DGraphicsModel(graphicsModel, markupGraphicsModel.MarkupSegment);

        /// <inheritdoc />
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);
            // The text box is inset by the line weight in each direction. With Width 100, Height
            // 40 and Weight 2 it spans 98 by 38, while the outline is drawn at the full 100 by 40;
            // the text is aligned to the top.
            var rectangleTextGraphicsModel = new RectangleTextGraphicsModel(graphicsView, markupGraphicsModel.MarkupSegment, Name, NoteFont, NoteColor, Width - Weight, Height - Weight, RichTextGraphicModel.TextVecticalAlignment.Top);
            rectangleTextGraphicsModel.DrawText(graphicsView);
            // Added before the shape, so the text is the first item in Items.
            markupGraphicsModel.Items.Add(rectangleTextGraphicsModel);
            var shape2DGraphicsModel = CreateShapeWithText2DGraphicsModel(graphicsView.GraphicsModel, markupGraphicsModel);
            shape2DGraphicsModel.Draw(Width, Height);
            UpdateLineParameters(shape2DGraphicsModel);
            shape2DGraphicsModel.SetLinesColor(PenColor);
            shape2DGraphicsModel.SetFillColor(BrushColor);
            markupGraphicsModel.Items.Add(shape2DGraphicsModel);
            return markupGraphicsModel;
        }

        #endregion Methods

        #region Static Methods

        public static LeftCallout2DModel Create(Graphics2DModel graphics2DModel, in Point3D insertPoint, double width, double height)
        {
            var boxData = new LeftCallout2DData { InsertPoint = insertPoint, Width = width, Height = height };
            var boxModel = new LeftCallout2DModel(graphics2DModel: graphics2DModel, leftCallout2DData: boxData);
            // Initialize runs only after the constructor has stored the data.
            boxModel.Initialize();
            return boxModel;
        }

        #endregion Static Methods

        #region Constructors

        public LeftCallout2DModel(Graphics2DModel graphics2DModel, LeftCallout2DData leftCallout2DData)
            : base(MarkupType.LeftCallout2D, graphics2DModel, leftCallout2DData)
        {
        }

        #endregion Constructors
    }
}
