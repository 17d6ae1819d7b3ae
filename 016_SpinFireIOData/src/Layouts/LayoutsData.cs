/*
 * Root record for all graphics layouts. It holds the active layout type, one splitter-coordinate
 * array for each fixed arrangement, and any number of GraphicsLayout child elements.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Layouts
{
    [XmlRoot(LayoutsData.GraphicsLayoutsXmlElementName)]
    public sealed class LayoutsData
    {
        /// <summary>
        /// The XmlRoot above reads this constant, so changing it changes the root element name in
        /// stored files.
        /// </summary>
        public const string GraphicsLayoutsXmlElementName = "GraphicsLayouts";

        [XmlAttribute("ActiveLayout")]
        public LayoutType ActiveLayout { get; set; }

        /// <summary>
        /// XmlSerializer writes a float array attribute as one whitespace-separated list, and a
        /// null array leaves the attribute out.
        /// </summary>
        [XmlAttribute("LayoutFour")]
        public float[] LayoutFourData { get; set; }

        [XmlAttribute("LayoutThreeOne")]
        public float[] LayoutThreeOneData { get; set; }

        [XmlAttribute("LayoutTwoHorizontal")]
        public float[] LayoutTwoHorizontalData { get; set; }

        [XmlAttribute("LayoutTwoVertical")]
        public float[] LayoutTwoVerticalData { get; set; }

        [XmlElement("GraphicsLayout", Type = typeof(LayoutData))]
        public LayoutData[] GraphicsLayouts { get; set; }
    }
}
