/*
 * Three-vertex angle that adds just a CalculationType attribute.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("SurfacePointToVertexAngle")]
    public sealed class SurfacePointToVertexAngleData : ThreeVerticesAngleData
    {
        [XmlAttribute(nameof(CalculationType))]
        public CalculationType CalculationType { get; set; }
    }
}
