using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains the data for bounding box axis length.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.StraightEdgeLengthData" />
    [XmlRoot("AxisLength")]
    public sealed class AxisLengthData : StraightEdgeLengthData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the type of the axis.
        /// </summary>
        /// <value>
        /// The type of the axis.
        /// </value>
        [XmlAttribute("AxisType")]
        public DistanceType AxisType { get; set; }

        #endregion Properties
    }
}
