/*
 * Distance markup that adds one EdgePoint element; VertexToEdgeData extends it with a list of edge
 * points.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("SurfacePointToEdge")]
    public class SurfacePointToEdgeData : DistanceData
    {
        [XmlElement(ElementName = "EdgePoint", Type = typeof(VectorData))]
        public Point3D EdgePoint { get; set; }
    }
}
