/*
 * Wraps models so each ModelData is a repeated Model element.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Assembly
{
    [XmlRoot("Models")]
    public sealed class ModelsData
    {
        [XmlElement(Type = typeof(ModelData), ElementName = "Model")] public ModelData[] Items { get; set; }
    }
}
