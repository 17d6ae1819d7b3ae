/*
 * Surface-point-to-edge distance that adds the edge's points inside an EdgePoints wrapper, one
 * Point element each.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("VertexToEdge")]
    public class VertexToEdgeData : SurfacePointToEdgeData
    {
        [XmlArray("EdgePoints")]
        [XmlArrayItem("Point", Type = typeof(VectorData))]
        public Point3D[] EdgePoints { get; set; }
    }
}
