/*
 * Stores one model reference in XML: a GUID attribute and its modelling matrix values held in a
 * double array attribute.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Assembly
{
    [XmlRoot("Model")]
    public sealed class ModelData
    {
        [XmlAttribute("GUID")] public string Guid { get; set; }
        [XmlAttribute("ModellingMatrix")] public double[] ModellingMatrix { get; set; }
    }
}
