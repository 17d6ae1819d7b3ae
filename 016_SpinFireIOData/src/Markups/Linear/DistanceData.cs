using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains distance data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.LengthDimensionData" />
    [XmlRoot("Distance")]
    public class DistanceData : LengthDimensionData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the anchor point1.
        /// </summary>
        /// <value>
        /// The anchor point1.
        /// </value>
        [XmlElement(typeof(VectorData), ElementName = "AnchorPoint1")]
        public Point3D AnchorPoint1 { get; set; }

        /// <summary>
        /// Gets or sets the anchor point2.
        /// </summary>
        /// <value>
        /// The anchor point2.
        /// </value>
        [XmlElement(typeof(VectorData), ElementName = "AnchorPoint2")]
        public Point3D AnchorPoint2 { get; set; }

        /// <summary>
        /// Gets or sets the type of the distance.
        /// </summary>
        /// <value>
        /// The type of the distance.
        /// </value>
        [XmlAttribute("DistanceType")]
        public DistanceType DistanceType { get; set; }

        #endregion Properties
    }
}
