/*
 * Abstract base for angle markups: the measured angle goes in attribute Value, next to a FlipAxis
 * flag.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("Angle")]
    public abstract class AngleData : AngularDimensionData
    {
        [XmlAttribute("Value")]
        public double Angle { get; set; }

        [XmlAttribute(nameof(FlipAxis))]
        public bool FlipAxis { get; set; }
    }
}
