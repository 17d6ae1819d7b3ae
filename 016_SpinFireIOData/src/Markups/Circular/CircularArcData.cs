/*
 * Arc dimension that adds a Radius attribute; it is not abstract, so it can be serialized by
 * itself.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Circular
{
    [XmlRoot("CircularArc")]
    public class CircularArcData : ArcDimensionData
    {
        [XmlAttribute(nameof(Radius))]
        public double Radius { get; set; }
    }
}
