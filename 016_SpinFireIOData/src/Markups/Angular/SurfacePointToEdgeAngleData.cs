/*
 * Three-vertex angle whose only added member is the CalculationType attribute.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("SurfacePointToEdgeAngle")]
    public sealed class SurfacePointToEdgeAngleData : ThreeVerticesAngleData
    {
        [XmlAttribute(nameof(CalculationType))]
        public CalculationType CalculationType { get; set; }
    }
}
