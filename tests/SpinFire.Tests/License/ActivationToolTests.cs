using System;
using System.IO;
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

        [Fact]
        public void FailsAgainstTheRefusingServerAndWritesNoLicenceFile()
        {
            int port = Loopback.FreePort();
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
    }
}
