using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Notes
{
    /// <summary>
    /// This class contains the data for an anchored 3D note.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Notes.NoteData" />
    [XmlRoot("Anchor3DNote")]
    public class Anchor3DNoteData : NoteData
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

        #endregion Properties
    }
}
