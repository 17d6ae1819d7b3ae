using System.Xml.Serialization;

namespace SpinFire.IO.Data.StandardViews.Layouts
{
    /// <summary>
    /// A grid row; its height is a relative weight against the other rows.
    /// </summary>
    public sealed class LayoutRowData
    {
        [XmlAttribute("Height")]
        public double Height { get; set; }

        public LayoutRowData() : this(1)
        {
        }

        public LayoutRowData(double height)
        {
            Height = height;
        }
    }
}
