/*
 * Abstract base for arc markups. Measurement type, display flags, arc length and calculation type
 * are attributes. The arc points, center and selection point are VectorData elements.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Circular
{
    [XmlRoot("ArcDimension")]
    public abstract class ArcDimensionData : LengthDimensionData
    {
        [XmlAttribute(nameof(MeasurementType))]
        public ArcMeasurementType MeasurementType { get; set; }

        [XmlAttribute(nameof(ShowArc))]
        public bool ShowArc { get; set; }

        [XmlAttribute(nameof(ArcLength))]
        public double ArcLength { get; set; }

        /// <summary>
        /// Points is written as a Points element with one Point child per entry. An empty array
        /// gives an empty wrapper, and a null array leaves the wrapper out.
        /// </summary>
        [XmlArray(nameof(Points))]
        [XmlArrayItem("Point", Type = typeof(VectorData))]
        public Point3D[] Points { get; set; }

        [XmlElement(nameof(Center), Type = typeof(VectorData))]
        public Point3D Center { get; set; }

        [XmlElement(nameof(SelectionPoint), Type = typeof(VectorData))]
        public Point3D SelectionPoint { get; set; }

        [XmlAttribute(nameof(ShowCenterPointCoordinates))]
        public bool ShowCenterPointCoordinates { get; set; }

        [XmlAttribute(nameof(CalculationType))]
        public CalculationType CalculationType { get; set; }
    }
}
