using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Notes
{
    /// <summary>
    /// This class contains the data for an edge note.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Notes.Anchor3DNoteData" />
    [XmlRoot("Edge3DNote")]
    public class Edge3DNoteData : Anchor3DNoteData
    {
        #region Properties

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
