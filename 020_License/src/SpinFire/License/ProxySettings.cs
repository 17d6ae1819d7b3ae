using System.Net;

namespace SpinFire.License
{
    /// <summary>
    /// Proxy credentials the user gave for reaching the licence server.
    /// </summary>
    public static class ProxySettings
    {
        public static NetworkCredential Credential { get; set; }
    }
}
