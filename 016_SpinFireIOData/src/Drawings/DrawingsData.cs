/*
 * Wraps the drawings so that each DrawingData appears as a Drawing child directly under Drawings,
 * with no extra wrapper element.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Drawings
{
    [XmlRoot("Drawings")]
    public sealed class DrawingsData
    {
        [XmlElement("Drawing", Type = typeof(DrawingData))]
        public DrawingData[] Drawings { get; set; }
    }
}
