/*
 * Concrete angle defined by three points, each a VectorData child element. Several angle markups
 * derive from it, and because it is not abstract it can also be serialized by itself.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("ThreeVerticesAngle")]
    public class ThreeVerticesAngleData : AngleData
    {
        [XmlElement("FirstPoint", Type = typeof(VectorData))]
        public Point3D FirstPoint { get; set; }

        [XmlElement("SecondPoint", Type = typeof(VectorData))]
        public Point3D SecondPoint { get; set; }

        [XmlElement("ThirdPoint", Type = typeof(VectorData))]
        public Point3D ThirdPoint { get; set; }
    }
}
