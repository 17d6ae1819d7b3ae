using SpinFire.IO.Data.Utilities;
using System.Windows.Media;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This class contains the data of the closed polyline.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.Line2DData" />
    [XmlRoot("ClosedPolyline2DData")]
    public sealed class ClosedPolyline2DData : Line2DData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the color of the brush.
        /// </summary>
        /// <value>
        /// The color of the brush.
        /// </value>
        [XmlIgnore]
        public Color BrushColor { get; set; }


        /// <summary>
        /// Gets or sets the color of the brush.
        /// </summary>
        /// <value>
        /// The color of the brush.
        /// </value>
        [XmlAttribute("BrushColor")]
        public string BrushColorAsString
        {
            // The attribute text is rebuilt from BrushColor on every read, so BrushColor is the
            // only stored value.
            get
            {
                return SerializationUtilities.SerializeToString(this.BrushColor);
            }

            set
            {
                // Reading the BrushColor attribute replaces the transparent default set in the
                // constructor.
                this.BrushColor = SerializationUtilities.DeserializeToColor(value);
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ClosedPolyline2DData"/> class.
        /// </summary>
        public ClosedPolyline2DData() : base()
        {
            // With no BrushColor attribute in the file, the polyline keeps this transparent fill.
            this.BrushColor = Colors.Transparent;
        }

        #endregion Constructors
    }
}
