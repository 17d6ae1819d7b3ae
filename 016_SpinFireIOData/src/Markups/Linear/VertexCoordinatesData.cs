/*
 * Length dimension that holds one Vertex element; ProjectionAreaData and other point markups
 * derive from it.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("VertexCoordinates")]
    public class VertexCoordinatesData : LengthDimensionData
    {
        [XmlElement(ElementName = "Vertex", Type = typeof(VectorData))]
        public Point3D Vertex { get; set; }
    }
}
