/*
 * Three-vertex angle that also stores its calculation type and, as elements, a circle's center
 * point and normal vector.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("SurfacePointToCircleTangentAngle")]
    public sealed class SurfacePointToCircleTangentAngleData : ThreeVerticesAngleData
    {
        [XmlAttribute(nameof(CalculationType))]
        public CalculationType CalculationType { get; set; }

        [XmlElement(nameof(CenterPoint), Type = typeof(VectorData))]
        public Point3D CenterPoint { get; set; }

        /// <summary>
        /// CircleNormal is a Vector3D rather than a Point3D, but it uses VectorData as its element
        /// type all the same.
        /// </summary>
        [XmlElement(nameof(CircleNormal), Type = typeof(VectorData))]
        public Vector3D CircleNormal { get; set; }
    }
}
