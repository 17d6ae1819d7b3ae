using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains the minimum distance between edges data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.DistanceData" />
    [XmlRoot("MinimumDistanceBetweenEdges")]
    public sealed class MinimumDistanceBetweenEdgesData : DistanceData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the first edge points.
        /// </summary>
        /// <value>
        /// The first edge points.
        /// </value>
        [XmlArray("FirstEdgePoints")]
        [XmlArrayItem(typeof(VectorData), ElementName = "Point")]
        public Point3D[] FirstEdgePoints { get; set; }

        /// <summary>
        /// Gets or sets the second edge points.
        /// </summary>
        /// <value>
        /// The second edge points.
        /// </value>
        [XmlArray("SecondEdgePoints")]
        [XmlArrayItem(typeof(VectorData), ElementName = "Point")]
        public Point3D[] SecondEdgePoints { get; set; }

        #endregion Properties
    }
}
