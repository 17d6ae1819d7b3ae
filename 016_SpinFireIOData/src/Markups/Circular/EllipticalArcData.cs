/*
 * Elliptical arc whose Major and Minor are stored as point elements and RadiusX and RadiusY as
 * attributes, on top of the inherited arc data.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Circular
{
    [XmlRoot("EllipticalArc")]
    public sealed class EllipticalArcData : ArcDimensionData
    {
        [XmlElement("Major", Type = typeof(VectorData))]
        public Point3D Major { get; set; }

        [XmlElement("Minor", Type = typeof(VectorData))]
        public Point3D Minor { get; set; }

        [XmlAttribute(nameof(RadiusX))]
        public double RadiusX { get; set; }

        [XmlAttribute(nameof(RadiusY))]
        public double RadiusY { get; set; }
    }
}
