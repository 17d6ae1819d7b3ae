using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Notes
{
    /// <summary>
    /// This class contains the note data of the 2D note.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Notes.NoteData" />
    [XmlRoot("Note2D")]
    public sealed class Note2DData : NoteData
    {
        /// <summary>
        /// This method initializes of the note data.
        /// </summary>
        public override void Initialize()
        {
            // After the base defaults, 2D notes are forced to stay on top and locked, so the user
            // cannot change that setting.
            base.Initialize();
            StayOnTop = true;
            LockStayOnTop = true;
        }
    }
}
