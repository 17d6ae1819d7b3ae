/*
 * Abstract draft-angle base. It adds a MiddlePoint child element, declared with VectorData as its
 * element type, and an AxisDirection attribute.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("DraftAngle")]
    public abstract class DraftAngleData : AngleData
    {
        [XmlElement("MiddlePoint", Type = typeof(VectorData))]
        public Point3D MiddlePoint { get; set; }
        
        [XmlAttribute(nameof(AxisDirection))]
        public Axis AxisDirection { get; set; }
    }
}
