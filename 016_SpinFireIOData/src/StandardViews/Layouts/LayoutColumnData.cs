using System.Xml.Serialization;

namespace SpinFire.IO.Data.StandardViews.Layouts
{
    /// <summary>
    /// A grid column; its width is a relative weight against the other columns.
    /// </summary>
    public sealed class LayoutColumnData
    {
        [XmlAttribute("Width")]
        public double Width { get; set; }

        public LayoutColumnData() : this(1)
        {
        }

        public LayoutColumnData(double width)
        {
            Width = width;
        }
    }
}
