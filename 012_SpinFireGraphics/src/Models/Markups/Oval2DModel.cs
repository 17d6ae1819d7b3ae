/*
 * Oval markup: a shape with text that differs from ShapeWithText2DModel only by creating an
 * Oval2DGraphicsModel on the markup's segment.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class Oval2DModel : ShapeWithText2DModel
    {
        #region Methods

        /// <inheritdoc />
        protected override Shape2DGraphicsModel CreateShapeWithText2DGraphicsModel(GraphicsModel graphicsModel, MarkupGraphicsModel markupGraphicsModel) => new Oval2DGraphicsModel(graphicsModel, markupGraphicsModel.MarkupSegment);

        #endregion Methods

        #region Static Methods

        public static Oval2DModel Create(Graphics2DModel graphics2DModel, in Point3D insertPoint, double width, double height)
        {
            // Create fills Oval2DData with the insert point and size, wraps it in a model and
            // calls Initialize before returning.
            var ovalData = new Oval2DData { InsertPoint = insertPoint, Width = width, Height = height };
            var ovalModel = new Oval2DModel(graphics2DModel: graphics2DModel, oval2DData: ovalData);
            ovalModel.Initialize();
            return ovalModel;
        }

        #endregion Static Methods

        #region Constructors

        /// <summary>
        /// Sets the markup type to Oval2D; all other behavior comes from the base class.
        /// </summary>
        public Oval2DModel(Graphics2DModel graphics2DModel, Oval2DData oval2DData)
            : base(MarkupType.Oval2D, graphics2DModel, oval2DData)
        {
        }

        #endregion Constructors
    }
}
