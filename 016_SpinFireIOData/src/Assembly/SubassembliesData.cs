/*
 * Wraps subassemblies so each SubassemblyData appears as a repeated Subassembly element under
 * Subassemblies.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Assembly
{
    [XmlRoot("Subassemblies")]
    public sealed class SubassembliesData
    {
        [XmlElement(Type = typeof(SubassemblyData), ElementName = "Subassembly")] public SubassemblyData[] Items { get; set; }
    }
}
