/*
 * Rectangle markup: a shape with text that differs from ShapeWithText2DModel only by creating a
 * Rectangle2DGraphicsModel on the markup's segment.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class Rectangle2DModel : ShapeWithText2DModel
    {
        #region Methods

        /// <inheritdoc />
        protected override Shape2DGraphicsModel CreateShapeWithText2DGraphicsModel(GraphicsModel graphicsModel, MarkupGraphicsModel markupGraphicsModel) => new Rectangle2DGraphicsModel(graphicsModel, markupGraphicsModel.MarkupSegment);

        #endregion Methods

        #region Static Methods

        public static Rectangle2DModel Create(Graphics2DModel graphics2DModel, in Point3D insertPoint, double width, double height)
        {
            // Create fills Rectangle2DData with the insert point, width and height, builds the
            // model on it and calls Initialize before returning it.
            var rectangleData = new Rectangle2DData { InsertPoint = insertPoint, Width = width, Height = height };
            var rectangleModel = new Rectangle2DModel(graphics2DModel: graphics2DModel, rectangle2DData: rectangleData);
            rectangleModel.Initialize();
            return rectangleModel;
        }

        #endregion Static Methods

        #region Constructors

        /// <summary>
        /// Fixes the markup type to Rectangle2D; the data object is passed on unchanged to the base
        /// class.
        /// </summary>
        public Rectangle2DModel(Graphics2DModel graphics2DModel, Rectangle2DData rectangle2DData)
            : base(MarkupType.Rectangle2D, graphics2DModel, rectangle2DData)
        {
        }

        #endregion Constructors
    }
}
