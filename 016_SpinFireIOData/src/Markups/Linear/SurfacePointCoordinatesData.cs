/*
 * Vertex-coordinates markup with no added members, known by its root name alone.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("SurfacePointCoordinates")]
    public sealed class SurfacePointCoordinatesData : VertexCoordinatesData
    {
    }
}
