using System.Xml.Serialization;

namespace SpinFire.IO.Data.Library
{
    /// <summary>
    /// One library connection: a local folder (CatalogPath) or a Centro project or favourite (Key)
    /// whose files are kept in ConnectionFolder below CatalogPath. Type names the kind of
    /// connection; Filters is left out when the connection has none.
    /// </summary>
    [XmlType("Connection")]
    public sealed class ConnectionData
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Key")]
        public string Key { get; set; }

        [XmlAttribute("CatalogPath")]
        public string CatalogPath { get; set; }

        [XmlAttribute("ConnectionFolder")]
        public string ConnectionFolder { get; set; }

        [XmlAttribute("Type")]
        public string Type { get; set; }

        [XmlArray("Filters")]
        [XmlArrayItem(Type = typeof(ConnectionFilterData), ElementName = "Filter")]
        public ConnectionFilterData[] Filters { get; set; }
    }
}
