/*
 * Curve markup that reuses all of Polyline2DModel, including its start and end caps. It changes
 * only the display name and the graphics item, a CurveLine2DGraphicsModel built in the group's
 * graphics model.
 */
using HPS;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.LinearAlgebra.Primitives;
using Application = System.Windows.Application;

namespace SpinFire.Graphics.Models.Markups
{
    public class CurveLine2DModel : Polyline2DModel
    {
        #region Methods

        /// <inheritdoc />
        protected override void UpdateName() => Name = Application.Current.TryFindResource("Curve").ToString();

        /// <inheritdoc />
        protected override Line2DGraphicsModel CreateLine2DGraphicsModel(MarkupGraphicsModel markupGraphicsModel) => new CurveLine2DGraphicsModel(MarkupGroupModel.GraphicsModel, markupGraphicsModel.MarkupSegment);

        #endregion Methods

        #region Static Methods

        public static CurveLine2DModel Create(Graphics2DModel graphics2DModel, in Point3D insertPoint, Point3D[] linePoints)
        {
            // The points are stored as given in CurveLine2DData, and Initialize is called only
            // after the constructor has stored the data.
            var curveLine2DData = new CurveLine2DData { InsertPoint = insertPoint, Points = linePoints };
            var curveLine2DModel = new CurveLine2DModel(graphics2DModel: graphics2DModel, curveLine2DData: curveLine2DData);
            curveLine2DModel.Initialize();
            return curveLine2DModel;
        }

        #endregion Static Methods

        #region Constructors

        /// <summary>
        /// Goes through Polyline2DModel's protected constructor so the type is CurveLine2D rather
        /// than Polyline2D.
        /// </summary>
        public CurveLine2DModel(Graphics2DModel graphics2DModel, CurveLine2DData curveLine2DData)
            : base(MarkupType.CurveLine2D, graphics2DModel, curveLine2DData)
        {
        }

        #endregion Constructors
    }
}
