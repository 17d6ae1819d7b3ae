/*
 * Three-vertex angle that adds just a CalculationType attribute.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("SurfacePointToSurfacePointAngle")]
    public sealed class SurfacePointToSurfacePointAngleData : ThreeVerticesAngleData
    {
        [XmlAttribute(nameof(CalculationType))]
        public CalculationType CalculationType { get; set; }
    }
}
