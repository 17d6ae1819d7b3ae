/*
 * Markup that shows a part's volume, surface area, center of mass, or all three. It displays them
 * as text with a leader arrow running from the insert point to the center of mass. Create copies
 * the computed values from the proximity information into the data object, builds the model and
 * initializes it. Initialize then records the insert point as the last position. The name text is
 * rebuilt from the stored values whenever the selected property is set.
 */
using HPS;

using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    public partial class PhysicalPropertiesModel : LengthDimensionModel
    {
        #region Private Properties

        /// <summary>
        /// The same object is passed to the base constructor; it holds both the measured values and
        /// the selected property.
        /// </summary>
        private readonly PhysicalPropertiesData m_physpropData;

        #endregion //Private Properties


        #region Public Propertes

        /// <summary>
        /// The image is chosen by the enum's integer value, so the image order follows the order of
        /// PhysicalProperty.
        /// </summary>
        public override int ImageIndex => (int)m_physpropData.PropertyType;

        public PhysicalProperty PhysicalProperty
        {
            get { return m_physpropData.PropertyType; }

            set
            {
                // Every assignment, even of the same value, reformats the name and redraws the
                // text box.
                m_physpropData.PropertyType = value;

                UpdateName();

                RedrawTextBox();
            }
        }

        /// <summary>
        /// These three properties expose the calculation settings stored with the data.
        /// </summary>
        public CalculationType CenterOfMassCalculationType => m_physpropData.CalculationData.CenterOfMassCalculationType;

        public CalculationType VolumeCalculationType => m_physpropData.CalculationData.VolumeCalculationType;

        public CalculationType SurfaceCalculationType => m_physpropData.CalculationData.SurfaceCalculationType;

        #endregion //Public Propertes

        #region Public Methods

        protected override MarkupGraphicsModel CreateMarkupGraphicsModel( GraphicsView graphicsView )
        {
            MarkupGraphicsModel markupModel = new MarkupGraphicsModel( MarkupIndex, graphicsView );

            CreateMarkupNoteText( markupModel, graphicsView, null, true );

            LeaderLineModel arrowModel =
                new LeaderLineModel( graphicsView.GraphicsModel, markupModel.MarkupSegment, LineColor,
                                     lockLineColor: false, showArrow: true, 
                                     arrowColor: ArrowColor, lockArrowColor: false, showCircle: true, 
                                     showExtendedLine: false );

            // The leader always ends at the stored center of mass, whatever property is shown,
            // including volume or surface area alone.
            arrowModel.DrawLeader( InsertPoint.ToHpsPoint(), m_physpropData.CenterOfMass.ToHpsPoint() );

            markupModel.Items.Add( arrowModel );

            return markupModel;
        }

        internal static PhysicalPropertiesModel Create( Graphics3DModel graphics3DModel, in Point3D anchorPoint,
                                                        PhysicalProperty physicalProperty, ProximityToSurfaceInformation physicalPropertyInfo,
                                                        PhysicalPropertiesData.PhysicalPropertiesCalculationData calculationData,
                                                        in Point3D insertPoint )
        {
            // The values are taken from the proximity information only here; UpdateName later
            // formats only what is stored in this data object.
            PhysicalPropertiesData physpropData = new PhysicalPropertiesData
            {
                CenterOfMass = physicalPropertyInfo.CenterOfMass,
                Surface = physicalPropertyInfo.DerivedSurface,
                Volume = physicalPropertyInfo.DerivedVolume,
                Weight = physicalPropertyInfo.DependentWeight,
                PropertyType = physicalProperty,
                CalculationData = calculationData,
                InsertPoint = insertPoint
            };

            PhysicalPropertiesModel physpropModel = new PhysicalPropertiesModel( graphics3DModel, physpropData );

            physpropModel.Initialize();

            return physpropModel;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Store the initial position point for the markup.
            MarkupData.LastPositionPoint = InsertPoint;
        }

        #endregion //Public Methods

        #region Private Methods

        protected override void UpdateName()
        {
            // Any PhysicalProperty value not listed here leaves Name unchanged.
            switch( m_physpropData.PropertyType )
            {
                case PhysicalProperty.Volume:
                    // Each case formats its stored value with the current length unit, display
                    // units and decimal places.
                    Name = MarkupUtilities.FormatVolume( (Graphics3DModel)MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits, m_physpropData.Volume, DecimalPlaces );
                    break;

                case PhysicalProperty.SurfaceArea:
                    Name = MarkupUtilities.FormatSurfaceArea( (Graphics3DModel)MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits, m_physpropData.Surface, DecimalPlaces );
                    break;

                case PhysicalProperty.CenterOfMass:
                    Name = MarkupUtilities.FormatCenterOfMass( (Graphics3DModel)MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits, m_physpropData.CenterOfMass, DecimalPlaces);
                    break;

                case PhysicalProperty.All:
                    Name = MarkupUtilities.FormatAllProperties( (Graphics3DModel)MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits,
                                                                m_physpropData.Volume, m_physpropData.Surface, m_physpropData.CenterOfMass, DecimalPlaces );
                    break;
            }
        }

        #endregion //Private Methods

        public PhysicalPropertiesModel( Graphics3DModel graphics3DModel, PhysicalPropertiesData physpropData )
            : base( MarkupType.PhysicalProperties, graphics3DModel, physpropData )
        {
            m_physpropData = physpropData;
        }
    }
}
