/*
 * Common base for two-dimensional line markups, holding the point list, width, pattern and pen
 * color in a Line2DData object that each property reads and writes directly. Setters change the
 * data only when the value differs, then push the change to the Line2DGraphicsModel items through
 * DoActionOnMarkupGraphicItemModel. CreateMarkupGraphicsModel asks the overridable
 * CreateLine2DGraphicsModel for an item, draws the points and applies parameters and color.
 * Subclasses change the item type or the cap handling, or add a fill.
 */
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.Utilities;
using Color = System.Windows.Media.Color;
using LinePattern = SpinFire.IO.Data.Markups.Shapes.LinePattern;

namespace SpinFire.Graphics.Models.Markups
{
    public abstract class Line2DModel : ShapeModel, ILine2DModel
    {
        #region Fields

        private readonly Line2DData _line2DData;

        #endregion Fields

        #region Attributes

        public Line2DData Line2DData => _line2DData;

        /// <summary>
        /// Gets the polyline points.
        /// </summary>
        public Point[] Points => Line2DData.Points.ToHpsPoints();

        /// <summary>
        /// Gets or sets the line weight.
        /// </summary>
        public float Weight
        {
            // Width is stored as a double and exposed as a float; the setter writes the float back
            // into the double.
            get => (float)Line2DData.Width;
            set
            {
                // Only a changed width re-applies weight, caps and pattern to the line graphics.
                if (!Math3DUtilities.Equal(Line2DData.Width, value))
                {
                    Line2DData.Width = value;
                    UpdateLineParameters();
                }
            }
        }

        /// <summary>
        /// Gets the line pattern.
        /// </summary>
        public LinePattern Pattern
        {
            get => Line2DData.Pattern;
            set
            {
                if (Line2DData.Pattern != value)
                {
                    Line2DData.Pattern = value;
                    UpdateLineParameters();
                }
            }
        }

        /// <summary>
        /// Gets or sets the line color.
        /// </summary>
        public Color PenColor
        {
            get => Line2DData.PenColor;
            set
            {
                if (Line2DData.PenColor != value)
                {
                    Line2DData.PenColor = value;
                    // Color changes go straight to the graphics items without resetting the other
                    // line parameters.
                    DoActionOnMarkupGraphicItemModel<Line2DGraphicsModel>(line2DGraphicsModel => line2DGraphicsModel.SetColor(value));
                }
            }
        }

        #endregion Attributes

        #region Methods

        /// <summary>
        /// Updates line parameters.
        /// </summary>
        /// <param name="line2DGraphicsModel">Line2D graphics model.</param>
        protected virtual void UpdateLineParameters(Line2DGraphicsModel line2DGraphicsModel) => line2DGraphicsModel.SetParameters(Weight, CapStyle.NoCap, CapStyle.NoCap, Pattern);

        /// <summary>
        /// Updates line parameters.
        /// </summary>
        protected void UpdateLineParameters() => DoActionOnMarkupGraphicItemModel<Line2DGraphicsModel>(UpdateLineParameters);

        /// <inheritdoc />
        protected virtual Line2DGraphicsModel CreateLine2DGraphicsModel(MarkupGraphicsModel markupGraphicsModel) => new Polyline2DGraphicsModel(MarkupGroupModel.GraphicsModel, markupGraphicsModel.MarkupSegment);

        /// <inheritdoc />
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);
            var line2DGraphicsModel = CreateLine2DGraphicsModel(markupGraphicsModel);
            // Points converts Line2DData.Points to HPS points on each read, so the drawing uses
            // the points as currently stored.
            line2DGraphicsModel.DrawLine(Points);
            // The virtual overload is called, so Polyline2DModel's start and end caps apply; the
            // base version sets no cap at either end.
            UpdateLineParameters(line2DGraphicsModel);
            line2DGraphicsModel.SetColor(PenColor);
            markupGraphicsModel.Items.Add(line2DGraphicsModel);
            return markupGraphicsModel;
        }

        /// <inheritdoc />
        public bool ReplacePoint(ulong index, Point point)
        {
            // A locked markup rejects point edits and returns false, leaving data and graphics
            // unchanged.
            if (LockPosition)
            {
                return false;
            }
            // The stored data is written before the graphics. An index outside the array throws
            // here, before any graphics item is touched.
            Line2DData.Points[index] = point.ToPoint3D();
            DoActionOnMarkupGraphicItemModel<Line2DGraphicsModel>(line2DGraphicsModel => line2DGraphicsModel.ReplacePoint(index, point));
            UpdateTransform();
            return true;
        }

        /// <inheritdoc />
        public void SetLinesSelectability(bool value) => DoActionOnMarkupGraphicItemModel<Line2DGraphicsModel>(line2DGraphicsModel => line2DGraphicsModel.SetLinesSelectability(value));

        /// <inheritdoc />
        public override void InitializeDefaultMarkupData(MarkupData markupData, GraphicsModel graphicsModel)
        {
            if (markupData is Line2DData line2DData)
            {
                // Line data gets the graphics model's MarkupLineColor before the base defaults are
                // applied; other data types skip this step.
                line2DData.Initialize(graphicsModel.MarkupLineColor);
            }
            base.InitializeDefaultMarkupData(markupData, graphicsModel);
        }

        #endregion Methods

        #region Constructors

        /// <summary>
        /// Line markups pass the 2D graphics model's ShapesModel to ShapeModel as their group.
        /// </summary>
        protected Line2DModel(MarkupType markupType, Graphics2DModel graphics2DModel, Line2DData line2DData)
            : base(markupType, graphics2DModel.MarkupsModel.ShapesModel, line2DData)
        {
            _line2DData = line2DData;
        }

        #endregion Constructors
    }
}
