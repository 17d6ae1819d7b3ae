using SpinFire.IO.Data.Interfaces;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Notes
{
    /// <summary>
    /// This class contains an array of note data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Interfaces.IMarkupsData{SpinFire.IO.Data.Markups.Notes.NoteData}" />
    [XmlRoot("Notes")]
    public sealed class NotesData : IMarkupsData<NoteData>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        [XmlElement(typeof(NoteData), ElementName = "Note")]
        [XmlElement(typeof(Note2DData), ElementName = "Note2D")] 
        [XmlElement(typeof(Note3DData), ElementName = "Note3D")] 
        [XmlElement(typeof(Anchor3DNoteData), ElementName = "Anchor3DNote")]
        [XmlElement(typeof(Edge3DNoteData), ElementName = "Edge3DNote")]
        [XmlElement(typeof(Surface3DNoteData), ElementName = "Surface3DNote")]
        [XmlElement(typeof(Vertex3DNoteData), ElementName = "Vertex3DNote")]
        public NoteData[] Items { get; set; }

        #endregion Properties
    }
}
