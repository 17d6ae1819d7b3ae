using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains boundary center by edges data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.LengthDimensionData" />
    [XmlRoot("BoundaryCenterByEdges")]
    public class BoundaryCenterByEdgesData : LengthDimensionData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the visited points.
        /// </summary>
        /// <value>
        /// The visited points.
        /// </value>
        [XmlArray("VisitedPoints")]
        [XmlArrayItem(typeof(VectorData), ElementName = "Point")]
        public Point3D[] VisitedPoints { get; set; }

        /// <summary>
        /// Gets or sets the center point.
        /// </summary>
        /// <value>
        /// The center point.
        /// </value>
        [XmlElement(typeof(VectorData), ElementName = "CenterPoint")]
        public Point3D CenterPoint { get; set; }

        #endregion Properties
    }
}
