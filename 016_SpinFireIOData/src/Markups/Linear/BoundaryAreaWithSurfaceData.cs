using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Data.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This is a base class for boundary area by edges / vertices data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.BoundaryCenterByEdgesData" />
    [XmlRoot("BoundaryAreaWithSurface")]
    public abstract class BoundaryAreaWithSurfaceData : BoundaryCenterByEdgesData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the area.
        /// </summary>
        /// <value>
        /// The area.
        /// </value>
        [XmlAttribute("Area")]
        public double Area { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is surface visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is surface visible; otherwise, <c>false</c>.
        /// </value>
        [XmlAttribute("IsSurfaceVisible")]
        public bool IsSurfaceVisible { get; set; }

        /// <summary>
        /// Gets or sets the surface shell point list.
        /// </summary>
        /// <value>
        /// The surface shell point list.
        /// </value>
        [XmlArray("SurfaceShellPointList")]
        [XmlArrayItem(typeof(VectorData), ElementName = "Point")]
        public Point3D[] SurfaceShellPointList { get; set; }

        /// <summary>
        /// Gets or sets the surface shell face list.
        /// </summary>
        /// <value>
        /// The surface shell face list.
        /// </value>
        [XmlAttribute("SurfaceShellFaceList")]
        public string SurfaceShellFaceListAsString
        {
            // The face list is written as one attribute string; the array is rebuilt from it when
            // the file is read.
            get => SerializationUtilities.SerializeToString(SurfaceShellFaceList);
            set => SurfaceShellFaceList = SerializationUtilities.DeserializeToIntArray(value);
        }

        /// <summary>
        /// Gets or sets the surface shell face list.
        /// </summary>
        /// <value>
        /// The surface shell face list.
        /// </value>
        [XmlIgnore]
        public int[] SurfaceShellFaceList { get; set; }

        #endregion Properties
    }
}
