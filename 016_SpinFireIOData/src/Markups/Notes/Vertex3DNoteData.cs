using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Notes
{
    /// <summary>
    /// This class contains the data for a vertex note.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Notes.Edge3DNoteData" />
    [XmlRoot("Vertex3DNote")]
    public sealed class Vertex3DNoteData : Edge3DNoteData
    {
    }
}
