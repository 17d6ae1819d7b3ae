using System.Collections.Generic;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.StandardViews.Layouts
{
    /// <summary>
    /// One layout: a grid of rows and columns and the views placed in its cells. Rows and Columns
    /// stay null until set; Views starts empty.
    /// </summary>
    [XmlType("Layout")]
    public sealed class LayoutData
    {
        [XmlAttribute("Type")]
        public LayoutType Type { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }

        /// <summary>
        /// A resource key for the built-in layouts, the user's text for custom ones.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlArray("Rows")]
        [XmlArrayItem("Row")]
        public List<LayoutRowData> Rows { get; set; }

        [XmlArray("Columns")]
        [XmlArrayItem("Column")]
        public List<LayoutColumnData> Columns { get; set; }

        [XmlArray("Views")]
        [XmlArrayItem("View")]
        public List<LayoutViewData> Views { get; set; }

        public LayoutData()
        {
            Views = new List<LayoutViewData>();
        }
    }
}
