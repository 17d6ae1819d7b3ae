using System.Xml.Serialization;

namespace SpinFire.IO.Data.StandardViews.Layouts
{
    /// <summary>
    /// The standard view layouts file: every layout, in display order.
    /// </summary>
    [XmlRoot("StandardViewsLayouts")]
    public sealed class LayoutsData
    {
        [XmlElement("Layout", Type = typeof(LayoutData))]
        public LayoutData[] Layouts { get; set; }
    }
}
