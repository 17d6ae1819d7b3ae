/*
 * Distance markup with no added members, known by its root name alone.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("Thickness")]
    public sealed class ThicknessData : DistanceData
    {
    }
}
