/*
 * One tube section. Its length, section type, diameter, bend angle and bend radius are attributes.
 * The start and end circle centers and directions, a center control point and an intersection
 * point are VectorData elements. It has no base class of its own, so it carries no dimension
 * fields.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("TubeSection")]
    public sealed class TubeSectionData
    {
        [XmlAttribute("Length")]
        public double Length { get; set; }

        [XmlAttribute("TubeSectionType")]
        public TubeSectionType TubeSectionType { get; set; }

        [XmlElement(ElementName = "StartCircleCenter", Type = typeof(VectorData))]
        public Point3D StartCircleCenter { get; set; }

        /// <summary>
        /// The directions are Vector3D and the centers are Point3D, yet all of them use VectorData
        /// as their element type.
        /// </summary>
        [XmlElement(ElementName = "StartCircleDirection", Type = typeof(VectorData))]
        public Vector3D StartCircleDirection { get; set; }

        [XmlElement(ElementName = "EndCircleCenter", Type = typeof(VectorData))]
        public Point3D EndCircleCenter { get; set; }

        [XmlElement(ElementName = "EndCircleDirection", Type = typeof(VectorData))]
        public Vector3D EndCircleDirection { get; set; }

        [XmlElement(ElementName = "CenterControlPoint", Type = typeof(VectorData))]
        public Point3D CenterControlPoint { get; set; }

        [XmlElement(ElementName = "IntersectionPoint", Type = typeof(VectorData))]
        public Point3D IntersectionPoint { get; set; }

        [XmlAttribute("Diameter")]
        public double Diameter { get; set; }

        [XmlAttribute("BendAngle")]
        public double BendAngle { get; set; }

        [XmlAttribute("BendRadius")]
        public double BendRadius { get; set; }
    }
}
