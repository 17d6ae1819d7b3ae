using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains the data for a center arc coordinates.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.LengthDimensionData" />
    [XmlRoot("ArcCenterCoordinates")]
    public sealed class ArcCenterCoordinatesData : LengthDimensionData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the arc center.
        /// </summary>
        /// <value>
        /// The arc center.
        /// </value>
        [XmlElement(typeof(VectorData), ElementName = "ArcCenter")]
        public Point3D ArcCenter { get; set; }

        #endregion Properties
    }
}
