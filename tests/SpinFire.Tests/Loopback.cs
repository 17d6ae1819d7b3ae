using System.Net;
using System.Net.Sockets;

namespace SpinFire.Tests
{
    internal static class Loopback
    {
        /// <summary>A loopback port that nothing listens on now, for a test's own server.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
