using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains boundary volume by surfaces data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.LengthDimensionData" />
    [XmlRoot("BoundaryVolumeBySurfaces")]
    public sealed class BoundaryVolumeBySurfacesData : LengthDimensionData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the volume.
        /// </summary>
        /// <value>
        /// The volume.
        /// </value>
        [XmlAttribute("Volume")]
        public double Volume { get; set; }

        /// <summary>
        /// Gets or sets the volume center.
        /// </summary>
        /// <value>
        /// The volume center.
        /// </value>
        [XmlElement(typeof(VectorData), ElementName = "VolumeCenter")]
        public Point3D VolumeCenter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is volume visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is volume visible; otherwise, <c>false</c>.
        /// </value>
        [XmlAttribute("IsVolumeVisible")]
        public bool IsVolumeVisible { get; set; }

        /// <summary>
        /// Gets or sets the volume shell point list.
        /// </summary>
        /// <value>
        /// The volume shell point list.
        /// </value>
        [XmlArray("VolumeShellPointList")]
        [XmlArrayItem(typeof(VectorData), ElementName = "Point")]
        public Point3D[] VolumeShellPointList { get; set; }

        /// <summary>
        /// Gets or sets the volume shell face list.
        /// </summary>
        /// <value>
        /// The volume shell face list.
        /// </value>
        [XmlAttribute("VolumeShellFaceList")]
        public int[] VolumeShellFaceList { get; set; }

        #endregion Properties
    }
}
