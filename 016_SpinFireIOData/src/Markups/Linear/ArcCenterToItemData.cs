using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains the base for arc lengths between selected items.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.DistanceData" />
    public abstract class ArcCenterToItemData : DistanceData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the perpendicular vector of the first arc.
        /// </summary>
        /// <value>
        /// The perpendicular vector of the first arc.
        /// </value>
        [XmlElement(typeof(VectorData), ElementName = "PerpendicularArc1Vector")]
        public Vector3D PerpendicularArc1Vector { get; set; }

        #endregion Properties
    }
}
