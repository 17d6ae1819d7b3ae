/*
 * Cloud callout markup: a shape with text whose only specific part is the graphics model it
 * creates, a CloudCallout2DGraphicsModel on the markup's segment. Everything else comes from
 * ShapeWithText2DModel.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Graphics.Models.Markups.Graphics;
using Color = System.Windows.Media.Color;

namespace SpinFire.Graphics.Models.Markups
{
    public class CloudCallout2DModel : ShapeWithText2DModel
    {
        #region Methods

        /// <inheritdoc />
        protected override Shape2DGraphicsModel CreateShapeWithText2DGraphicsModel(GraphicsModel graphicsModel, MarkupGraphicsModel markupGraphicsModel) => new CloudCallout2DGraphicsModel(graphicsModel, markupGraphicsModel.MarkupSegment);

        #endregion Methods

        #region Static Methods

        public static CloudCallout2DModel Create(Graphics2DModel graphics2DModel, in Point3D insertPoint, double width, double height)
        {
            // Create stores the insert point and size in new CloudCallout2DData, builds the model
            // on it and calls Initialize before returning it.
            var boxData = new CloudCallout2DData { InsertPoint = insertPoint, Width = width, Height = height };
            var boxModel = new CloudCallout2DModel(graphics2DModel: graphics2DModel, cloudCallout2DData: boxData);
            boxModel.Initialize();
            return boxModel;
        }

        #endregion Static Methods

        #region Constructors

        /// <summary>
        /// Fixes the markup type to CloudCallout2D for every instance built through this
        /// constructor.
        /// </summary>
        public CloudCallout2DModel(Graphics2DModel graphics2DModel, CloudCallout2DData cloudCallout2DData)
            : base(MarkupType.CloudCallout2D, graphics2DModel, cloudCallout2DData)
        {
        }

        #endregion Constructors
    }
}
