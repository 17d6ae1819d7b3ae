using System.Xml.Serialization;

namespace SpinFire.IO.Data.StandardViews.Layouts
{
    /// <summary>
    /// A view in a layout cell: zero-based row and column, spans of at least one, and the keys of
    /// the standard views shown in first-angle and third-angle projection and as cross section.
    /// </summary>
    public sealed class LayoutViewData
    {
        [XmlAttribute("Row")]
        public int Row { get; set; }

        [XmlAttribute("Column")]
        public int Column { get; set; }

        [XmlAttribute("RowSpan")]
        public int RowSpan { get; set; } = 1;

        [XmlAttribute("ColumnSpan")]
        public int ColumnSpan { get; set; } = 1;

        [XmlAttribute("FirstAngleProjectionView")]
        public string FirstAngleProjectionViewKey { get; set; }

        [XmlAttribute("ThirdAngleProjectionView")]
        public string ThirdAngleProjectionViewKey { get; set; }

        [XmlAttribute("CrossSectionView")]
        public string CrossSectionViewKey { get; set; }
    }
}
