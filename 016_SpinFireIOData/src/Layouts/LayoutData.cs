/*
 * Describes one graphics layout: its LayoutType and its splitter positions, both written as
 * attributes. XmlType names the type only; the element name comes from the member that contains
 * it.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Layouts
{
    [XmlType("GraphicsLayout")]
    public sealed class LayoutData
    {
        [XmlAttribute("LayoutType")]
        public LayoutType LayoutType { get; set; }

        [XmlAttribute("SplittersCoordinates")]
        public float[] SplittersCoordinates { get; set; }
    }
}
