/*
 * Distance markup with no added members, known by its root name alone.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("SurfacePointToSurfacePoint")]
    public sealed class SurfacePointToSurfacePointData : DistanceData
    {
    }
}
