using System.Xml.Serialization;

namespace SpinFire.IO.Data.Library
{
    /// <summary>
    /// A connection's file filter: the wildcard list of the filter named Custom, or an importer's
    /// name and regular expression.
    /// </summary>
    [XmlType("Filter")]
    public sealed class ConnectionFilterData
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Expression")]
        public string Expression { get; set; }
    }
}
