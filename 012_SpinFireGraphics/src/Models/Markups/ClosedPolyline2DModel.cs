/*
 * Models a closed polyline markup that takes its outline from Line2DModel and adds a fill color
 * kept in ClosedPolyline2DData. The static Create builds the data, wraps it in a model and then
 * calls Initialize. When graphics are built, the base drawing path asks CreateLine2DGraphicsModel
 * for the graphics item, and this override returns a ClosedPolyline2DGraphicsModel that already
 * carries the fill color.
 */
using HPS;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.LinearAlgebra.Primitives;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;

namespace SpinFire.Graphics.Models.Markups
{
    public class ClosedPolyline2DModel : Line2DModel, IClosedPolyline2DModel
    {
        #region Fields

        /// <summary>
        /// Same data object passed to the base constructor, kept here with its concrete type so
        /// BrushColor can reach the fill color.
        /// </summary>
        private readonly ClosedPolyline2DData _closedPolyline2DData;

        #endregion Fields

        #region Attributes

        /// <summary>
        /// Gets or sets the closed polyline brush color.
        /// </summary>
        public Color BrushColor
        {
            get => _closedPolyline2DData.BrushColor;
            set
            {
                // Setting the color it already has is ignored, so the graphics items are not
                // touched.
                if (_closedPolyline2DData.BrushColor != value)
                {
                    _closedPolyline2DData.BrushColor = value;
                    DoActionOnMarkupGraphicItemModel<ClosedPolyline2DGraphicsModel>(closedPolyline2DGraphicsModel => closedPolyline2DGraphicsModel.SetFillColor(value));
                }
            }
        }

        #endregion Attributes

        #region Methods

        /// <inheritdoc />
        protected override void UpdateName() => Name = Application.Current.TryFindResource("ClosedPolyline").ToString();

        /// <inheritdoc />
        protected override Line2DGraphicsModel CreateLine2DGraphicsModel(MarkupGraphicsModel markupGraphicsModel)
        {
            var closedPolyline2DGraphicsModel = new ClosedPolyline2DGraphicsModel(MarkupGroupModel.GraphicsModel, markupGraphicsModel.MarkupSegment);
            // The base CreateMarkupGraphicsModel sets only the pen color, so the fill has to be
            // applied here or a new graphics item would lack it.
            closedPolyline2DGraphicsModel.SetFillColor(BrushColor);
            return closedPolyline2DGraphicsModel;
        }

        #endregion Methods

        #region Static Methods

        public static ClosedPolyline2DModel Create(Graphics2DModel graphics2DModel, in Point3D insertPoint, Point3D[] linePoints)
        {
            var closedPolyline2DData = new ClosedPolyline2DData { InsertPoint = insertPoint, Points = linePoints };
            var closedPolyline2DModel = new ClosedPolyline2DModel(graphics2DModel: graphics2DModel, closedPolyline2DData: closedPolyline2DData);
            closedPolyline2DModel.Initialize();
            return closedPolyline2DModel;
        }

        #endregion Static Methods

        #region Constructors

        public ClosedPolyline2DModel(Graphics2DModel graphics2DModel, ClosedPolyline2DData closedPolyline2DData)
            : base(MarkupType.ClosedPolyline2D, graphics2DModel, closedPolyline2DData)
        {
            _closedPolyline2DData = closedPolyline2DData;
        }

        /// <summary>
        /// Lets subclasses supply their own MarkupType while still keeping the fill-color data
        /// typed.
        /// </summary>
        protected ClosedPolyline2DModel(MarkupType markupType, Graphics2DModel graphics2DModel, ClosedPolyline2DData closedPolyline2DData)
            : base(markupType, graphics2DModel, closedPolyline2DData)
        {
            _closedPolyline2DData = closedPolyline2DData;
        }

        #endregion Constructors
    }
}
