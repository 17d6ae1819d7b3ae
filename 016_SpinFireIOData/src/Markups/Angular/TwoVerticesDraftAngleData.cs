/*
 * Draft angle that adds a FirstPoint element next to the inherited MiddlePoint and axis direction.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("TwoVerticesDraftAngle")]
    public sealed class TwoVerticesDraftAngleData: DraftAngleData
    {
        [XmlElement("FirstPoint", Type = typeof(VectorData))]
        public Point3D FirstPoint { get; set; }
    }
}
