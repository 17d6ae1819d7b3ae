/*
 * Rounded rectangle markup: a shape with text whose only specific behavior is creating a
 * RoundedRectangle2DGraphicsModel on the markup's segment.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class RoundedRectangle2DModel : ShapeWithText2DModel
    {
        #region Methods

        /// <inheritdoc />
        protected override Shape2DGraphicsModel CreateShapeWithText2DGraphicsModel(GraphicsModel graphicsModel, MarkupGraphicsModel markupGraphicsModel) => new RoundedRectangle2DGraphicsModel(graphicsModel, markupGraphicsModel.MarkupSegment);

        #endregion Methods

        #region Static Methods

        public static RoundedRectangle2DModel Create(Graphics2DModel graphics2DModel, in Point3D insertPoint, double width, double height)
        {
            // Create puts the insert point and size into RoundedRectangle2DData, builds the model
            // and calls Initialize before handing it back.
            var boxData = new RoundedRectangle2DData { InsertPoint = insertPoint, Width = width, Height = height };
            var boxModel = new RoundedRectangle2DModel(graphics2DModel: graphics2DModel, rectangle2DData: boxData);
            boxModel.Initialize();
            return boxModel;
        }

        #endregion Static Methods

        #region Constructors

        /// <summary>
        /// Sets the markup type to RoundedRectangle2D; the parameter named rectangle2DData holds
        /// RoundedRectangle2DData and is passed to the base unchanged.
        /// </summary>
        public RoundedRectangle2DModel(Graphics2DModel graphics2DModel, RoundedRectangle2DData rectangle2DData)
            : base(MarkupType.RoundedRectangle2D, graphics2DModel, rectangle2DData)
        {
        }

        #endregion Constructors
    }
}
