/*
 * Draft angle that adds a CalculationType attribute and a SurfaceNormal vector element to the
 * inherited middle point and axis direction.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("SurfaceDraftAngle")]
    public sealed class SurfaceDraftAngleData : DraftAngleData
    {
        [XmlAttribute(nameof(CalculationType))]
        public CalculationType CalculationType { get; set; }

        [XmlElement(nameof(SurfaceNormal), Type = typeof(VectorData))]
        public Vector3D SurfaceNormal { get; set; }
    }
}
