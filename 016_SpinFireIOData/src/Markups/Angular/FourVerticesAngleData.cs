/*
 * Adds a FourthPoint element to the three inherited points; all four use VectorData as their
 * element type.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("FourVerticesAngle")]
    public sealed class FourVerticesAngleData : ThreeVerticesAngleData
    {
        [XmlElement("FourthPoint", Type = typeof(VectorData))]
        public Point3D FourthPoint { get; set; }
    }
}
