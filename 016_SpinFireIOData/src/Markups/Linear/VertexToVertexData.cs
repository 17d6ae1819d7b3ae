/*
 * Distance markup with no added members, known by its root name alone.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("VertexToVertex")]
    public sealed class VertexToVertexData : DistanceData
    {
    }
}
