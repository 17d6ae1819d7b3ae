using System.Xml.Serialization;

namespace SpinFire.IO.Data.UI.Columns
{
    /// <summary>Saved layout of a list view's columns (kept as XML in the settings).</summary>
    public class ColumnsData
    {
        public ColumnData[] Columns { get; set; }
    }

    /// <summary>One column by its tag name: its display order and width.</summary>
    public class ColumnData
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public int Order { get; set; }
        [XmlAttribute] public double Width { get; set; }
    }
}
