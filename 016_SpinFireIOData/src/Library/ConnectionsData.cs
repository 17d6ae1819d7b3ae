using System.Xml.Serialization;

namespace SpinFire.IO.Data.Library
{
    /// <summary>
    /// The library's connections as the user settings keep them, in their order.
    /// </summary>
    [XmlType("Connections")]
    public sealed class ConnectionsData
    {
        [XmlElement(Type = typeof(ConnectionData), ElementName = "Connection")]
        public ConnectionData[] Connections { get; set; }
    }
}
