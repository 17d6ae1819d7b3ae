using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Notes
{
    /// <summary>
    /// This class contains the note data of the 3D note.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Notes.NoteData" />
    [XmlRoot("Note3D")]
    public sealed class Note3DData : NoteData
    {
    }
}
