/*
 * Three-vertex angle whose added flag is a child element, not an attribute as the flags on sibling
 * markups are.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("TwoEdgeAngle")]
    public sealed class TwoEdgeAngleData : ThreeVerticesAngleData
    {
        [XmlElement(ElementName = nameof(ShowIntersectionPointCoordinates), Type = typeof(bool))]
        public bool ShowIntersectionPointCoordinates { get; set; }
    }
}
