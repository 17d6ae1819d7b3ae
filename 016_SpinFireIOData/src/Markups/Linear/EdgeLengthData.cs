using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains the data for length of edge.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.LengthDimensionData" />
    public sealed class EdgeLengthData : LengthDimensionData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the anchor point.
        /// </summary>
        /// <value>
        /// The anchor point.
        /// </value>
        [XmlElement(typeof(VectorData), ElementName = "AnchorPoint")]
        public Point3D AnchorPoint { get; set; }

        /// <summary>
        /// Gets or sets the edge points.
        /// </summary>
        /// <value>
        /// The edge points.
        /// </value>
        [XmlArray("EdgePoints")]
        [XmlArrayItem(typeof(VectorData), ElementName = "Point")]
        public Point3D[] EdgePoints { get; set; }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        [XmlAttribute("Length")]
        public double Length { get; set; }

        /// <summary>
        /// Gets or sets the type of the calculation.
        /// </summary>
        /// <value>
        /// The type of the calculation.
        /// </value>
        [XmlAttribute("CalculationType")]
        public CalculationType CalculationType { get; set; }

        #endregion Properties
    }
}
