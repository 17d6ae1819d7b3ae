/*
 * Open polyline markup that adds start and end cap styles, stored in Polyline2DData, to the line
 * settings of Line2DModel. Changing a cap updates the data and then calls UpdateLineParameters.
 * That call reaches this class's override, which re-applies weight, both caps and pattern to the
 * line graphics items. CurveLine2DModel reuses this class through the protected constructor.
 */
using HPS;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.LinearAlgebra.Primitives;
using Application = System.Windows.Application;

namespace SpinFire.Graphics.Models.Markups
{
    public class Polyline2DModel : Line2DModel
    {
        #region Fields

        /// <summary>
        /// Same object handed to the base as Line2DData, kept with its concrete type for the cap
        /// properties.
        /// </summary>
        private readonly Polyline2DData _polyline2DData;

        #endregion Fields

        #region Attributes

        /// <summary>
        /// Gets or sets the polyline start cap.
        /// </summary>
        public CapStyle StartCap
        {
            get => _polyline2DData.StartCap;
            set
            {
                // Setting the cap it already has does nothing.
                if (_polyline2DData.StartCap != value)
                {
                    _polyline2DData.StartCap = value;
                    UpdateLineParameters();
                }
            }
        }

        /// <summary>
        /// Gets or sets the polyline end cap.
        /// </summary>
        public CapStyle EndCap
        {
            get => _polyline2DData.EndCap;
            set
            {
                if (_polyline2DData.EndCap != value)
                {
                    _polyline2DData.EndCap = value;
                    UpdateLineParameters();
                }
            }
        }

        #endregion Attributes

        #region Methods

        /// <inheritdoc />
        protected override void UpdateName() => Name = Application.Current.TryFindResource("Polyline").ToString();

        /// <inheritdoc />
        protected override void UpdateLineParameters(Line2DGraphicsModel line2DGraphicsModel) => line2DGraphicsModel.SetParameters(Weight, StartCap, EndCap, Pattern);

        #endregion Methods

        #region Static Methods

        public static Polyline2DModel Create(Graphics2DModel graphics2DModel, in Point3D insertPoint, Point3D[] linePoints)
        {
            // Create keeps the points array as given inside new Polyline2DData and calls
            // Initialize only after construction.
            var polyline2DData = new Polyline2DData {InsertPoint = insertPoint, Points = linePoints };
            var polyline2DModel = new Polyline2DModel(graphics2DModel: graphics2DModel, polyline2DData: polyline2DData);
            polyline2DModel.Initialize();
            return polyline2DModel;
        }

        #endregion Static Methods

        #region Constructors

        /// <summary>
        /// Used by subclasses to give their own MarkupType while keeping the cap data typed.
        /// </summary>
        protected Polyline2DModel(MarkupType markupType, Graphics2DModel graphics2DModel, Polyline2DData polyline2DData)
            :base(markupType, graphics2DModel, polyline2DData)
        {
            _polyline2DData = polyline2DData;
        }

        /// <summary>
        /// The public constructor fixes the type to Polyline2D and forwards to the protected
        /// constructor.
        /// </summary>
        public Polyline2DModel(Graphics2DModel graphics2DModel, Polyline2DData polyline2DData)
            :this(MarkupType.Polyline2D, graphics2DModel, polyline2DData)
        {
        }

        #endregion Constructors
    }
}
