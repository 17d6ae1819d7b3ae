/*
 * Right callout markup whose graphics combine a top-aligned text box showing Name with the callout
 * outline. CreateMarkupGraphicsModel replaces the inherited drawing path: it draws the text and
 * adds it, then builds a RightCallout2DGraphicsModel. It draws that shape at full size and applies
 * line parameters, pen color and fill color before adding it.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class RightCallout2DModel : ShapeWithText2DModel
    {
        #region Methods

        /// <inheritdoc />
        protected override Shape2DGraphicsModel CreateShapeWithText2DGraphicsModel(GraphicsModel graphicsModel, MarkupGraphicsModel markupGraphicsModel) => new RightCallout2DGraphicsModel(graphicsModel, markupGraphicsModel.MarkupSegment);

        /// <inheritdoc />
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);
            // The text size subtracts the line weight from each side length: Width 120, Height 60
            // and Weight 3 give a 117 by 57 text box inside a 120 by 60 outline.
            var rectangleTextGraphicsModel = new RectangleTextGraphicsModel(graphicsView, markupGraphicsModel.MarkupSegment, Name, NoteFont, NoteColor, Width - Weight, Height - Weight, RichTextGraphicModel.TextVecticalAlignment.Top);
            rectangleTextGraphicsModel.DrawText(graphicsView);
            markupGraphicsModel.Items.Add(rectangleTextGraphicsModel);
            // The shape is created in the view's graphics model but shares the markup segment with
            // the text item.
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

        public static RightCallout2DModel Create(Graphics2DModel graphics2DModel, in Point3D insertPoint, double width, double height)
        {
            var boxData = new RightCallout2DData { InsertPoint = insertPoint, Width = width, Height = height };
            var boxModel = new RightCallout2DModel(graphics2DModel: graphics2DModel, rightCallout2DData: boxData);
            // Initialize is called only once the constructor has stored the data.
            boxModel.Initialize();
            return boxModel;
        }

        #endregion Static Methods

        #region Constructors

        public RightCallout2DModel(Graphics2DModel graphics2DModel, RightCallout2DData rightCallout2DData)
            : base(MarkupType.RightCallout2D, graphics2DModel, rightCallout2DData)
        {
        }

        #endregion Constructors
    }
}
