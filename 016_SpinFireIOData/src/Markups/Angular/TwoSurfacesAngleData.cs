/*
 * Three-vertex angle that adds only a CalculationType attribute.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("TwoSurfacesAngle")]
    public sealed class TwoSurfacesAngleData : ThreeVerticesAngleData
    {
        [XmlAttribute(nameof(CalculationType))]
        public CalculationType CalculationType { get; set; }
    }
}
