using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains an arc lengths between two selected object data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.ArcCenterToItemData" />
    [XmlRoot("ArcCenterToEdge")]
    public sealed class ArcCenterToEdgeData : ArcCenterToItemData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the edge point.
        /// </summary>
        /// <value>
        /// The edge point.
        /// </value>
        [XmlElement(typeof(VectorData), ElementName = "EdgePoint")]
        public Point3D EdgePoint { get; set; }

        /// <summary>
        /// Gets or sets the edge points.
        /// </summary>
        /// <value>
        /// The edge points.
        /// </value>
        [XmlArray("EdgePoints")]
        [XmlArrayItem(typeof(VectorData), ElementName = "Point")]
        public Point3D[] EdgePoints { get; set; }

        #endregion Properties
    }
}
