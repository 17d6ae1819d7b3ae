/*
 * Circular arc that also stores three points as FirstPoint, SecondPoint and ThirdPoint elements,
 * next to the inherited radius and arc values.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Circular
{
    [XmlRoot("CircleByThreeVertices")]
    public sealed class CircleByThreeVerticesData : CircularArcData
    {
        [XmlElement("FirstPoint", Type = typeof(VectorData))]
        public Point3D FirstPoint { get; set; }

        [XmlElement("SecondPoint", Type = typeof(VectorData))]
        public Point3D SecondPoint { get; set; }

        [XmlElement("ThirdPoint", Type = typeof(VectorData))]
        public Point3D ThirdPoint { get; set; }
    }
}
