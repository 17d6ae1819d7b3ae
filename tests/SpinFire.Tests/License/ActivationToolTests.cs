using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LicenseServer;
using SpinFire.License;
using Xunit;

namespace SpinFire.Tests.License
{
    [Collection("LicenseServerSetting")]
    public class ActivationToolTests : IDisposable
    {
        private const string SeatId = "ABCDE-FGHIJ-KLMNO-PQRST";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lic-" + Guid.NewGuid().ToString("N"));

        public ActivationToolTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private int Run(string seat, string target)
        {
            return Activation.Program.Main(new[] { seat, target });
        }

        [Fact]
        public void RejectsShortSeatIdAndEmptyOrMissingFolderWithoutWritingALicence()
        {
            Assert.Equal(-1, Run("SHORT-SEAT", folder));
            Assert.Equal(-1, Run(SeatId, ""));
            Assert.Equal(-1, Run(SeatId, Path.Combine(folder, "missing")));
            Assert.Empty(Directory.GetFiles(folder));
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void FailsAgainstTheRefusingServerAndWritesNoLicenceFile()
        {
            int port = FreePort();
            string previous = Environment.GetEnvironmentVariable(LicenseManager.ServerAddressSetting);
            using (var server = new LicenseServerStandIn(port))
            {
                Environment.SetEnvironmentVariable(LicenseManager.ServerAddressSetting, server.Address);
                try
                {
                    Assert.Equal(-1, Run(SeatId, folder));
                    Assert.Equal(-1, Run(SeatId.Substring(0, 17), folder));
                }
                finally
                {
                    Environment.SetEnvironmentVariable(LicenseManager.ServerAddressSetting, previous);
                }
            }
            Assert.False(File.Exists(Path.Combine(folder, "license.al")));
        }

        [Fact]
        public void FloatingServerStatusTellsARefusalFromAnUnreachableServer()
        {
            int port = FreePort();
            using (new LicenseServerStandIn(port))
            {
                Assert.Equal(LicenseStatus.LicenseServerError, LicenseManager.GetServerStatus("127.0.0.1", "", port.ToString(), out int available, out int total, out var licenses, out int status));
                Assert.Equal(0, total);
            }
            Assert.Equal(LicenseStatus.ConnectionError, LicenseManager.GetServerStatus("127.0.0.1", "", port.ToString(), out _, out _, out _, out _));
        }
    }
}
