/*
 * Stores a total of edge lengths, the points of each edge, an anchor point and a calculation type.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("SumOfConnectedEdges")]
    public sealed class SumOfConnectedEdgesData : LengthDimensionData
    {
        [XmlAttribute("SumOfEdgeLengths")]
        public double SumOfEdgeLengths { get; set; }
        
        /// <summary>
        /// Jagged array: the EdgesPoints wrapper holds one PointArray element per edge, each
        /// serialized through PointArrayData.
        /// </summary>
        [XmlArray("EdgesPoints")]
        [XmlArrayItem("PointArray", Type = typeof(PointArrayData))]
        public Point3D[][] EdgesPoints { get; set; }
        
        [XmlElement("AnchorPoint", Type = typeof(VectorData))]
        public Point3D AnchorPoint { get; set; }
        
        [XmlAttribute(nameof(CalculationType))]
        public CalculationType CalculationType { get; set; }
    }
}
