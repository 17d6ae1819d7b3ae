/*
 * Wraps drawing comparisons so each DrawingCompareData appears as a repeated DrawingCompare
 * element under DrawingCompares.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Analysis.DrawingCompare
{
    [XmlRoot("DrawingCompares")]
    public sealed class DrawingComparesData
    {
        [XmlElement(Type = typeof(DrawingCompareData), ElementName = "DrawingCompare")]
        public DrawingCompareData[] DrawingCompares { get; set; }
    }
}
