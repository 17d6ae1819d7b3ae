using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This class contains data for lines of a shape with points greater than two.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.Line2DData" />
    [XmlType("Polyline2DData")]
    public class Polyline2DData : Line2DData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the start cap.
        /// </summary>
        /// <value>
        /// The start cap.
        /// </value>
        [XmlAttribute("StartCap")]
        public CapStyle StartCap { get; set; }

        /// <summary>
        /// Gets or sets the end cap.
        /// </summary>
        /// <value>
        /// The end cap.
        /// </value>
        [XmlAttribute("EndCap")]
        public CapStyle EndCap { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Polyline2DData"/> class.
        /// </summary>
        public Polyline2DData() :
            base()
        {
            // Both ends default to no cap, so a polyline saved without StartCap or EndCap loads
            // with plain ends.
            StartCap = CapStyle.NoCap;
            EndCap = CapStyle.NoCap;
        }

        #endregion Constructors
    }
}
