/*
 * Holds one drawing's XML form: a GUID string attribute and a modelling matrix that is written as
 * a float list attribute.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Drawings
{
    [XmlRoot("Drawing")]
    public sealed class DrawingData
    {
        [XmlAttribute("GUID")]
        public string Guid { get; set; }

        [XmlAttribute("ModellingMatrix")]
        public float[] ModellingMatrix { get; set; }
    }
}
