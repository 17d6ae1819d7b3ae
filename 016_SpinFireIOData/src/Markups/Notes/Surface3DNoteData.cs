using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Notes
{
    /// <summary>
    /// This class contains the data for surface note.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Notes.Edge3DNoteData" />
    [XmlRoot("Surface3DNote")]
    public sealed class Surface3DNoteData : Edge3DNoteData
    {
    }
}
