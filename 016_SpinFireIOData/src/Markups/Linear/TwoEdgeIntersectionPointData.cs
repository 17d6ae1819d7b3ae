/*
 * Vertex-coordinates markup that also stores one point from each of two edges and whether the edge
 * segments are shown.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("TwoEdgeIntersectionPoint")]
    public sealed class TwoEdgeIntersectionPointData : VertexCoordinatesData
    {
        /// <summary>
        /// Edge1Point and Edge2Point map to elements named Edge1Point1 and Edge2Point1; keep those
        /// names, or existing files will no longer read.
        /// </summary>
        [XmlElement(ElementName = "Edge1Point1", Type = typeof(VectorData))]
        public Point3D Edge1Point { get; set; }

        [XmlElement(ElementName = "Edge2Point1", Type = typeof(VectorData))]
        public Point3D Edge2Point { get; set; }
        
        [XmlElement(ElementName = "ShowEdgeLineSegments", Type = typeof(bool))]
        public bool ShowEdgeLineSegments { get; set; }
    }
}
