/*
 * Distance markup with no added members; only its XML root name StraightEdgeLength sets it apart.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("StraightEdgeLength")]
    public class StraightEdgeLengthData : DistanceData
    {
    }
}
