using System;
using System.Data;
using System.IO;
using LicenseServer;
using SpinFire.Common.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.License;
using Xunit;

namespace SpinFire.Tests.Common
{
    [Collection("LicenseServerSetting")]
    public class LicenseServerStatusTests
    {
        [Fact]
        public void ServerStatusPageGoesThroughTheRefusingLicenceServer()
        {
            int port = Loopback.FreePort();
            using (new LicenseServerStandIn(port))
            {
                // The page passes the server ID first and the name second.
                Assert.Equal(LicenseStatus.LicenseServerError,
                    LicenseUtilities.GetLicenseServerStatus("", "127.0.0.1", port.ToString(), out int served, out int inUse, out var users, out int error));
                Assert.Equal(0, served);
                Assert.Empty(users);
            }
            // With the server gone the page tells an unreachable server from a refusal.
            Assert.Equal(LicenseStatus.ConnectionError,
                LicenseUtilities.GetLicenseServerStatus("", "127.0.0.1", port.ToString(), out _, out _, out _, out _));
        }

        [Fact]
        public void StatusSavesHeaderThenTableAndReportsAFailedWrite()
        {
            var table = new DataTable();
            table.Columns.Add(new DataColumn("Name") { Caption = "User" });
            table.Columns.Add(new DataColumn("Node") { Caption = "Machine" });
            table.Rows.Add("ann", "pc1");
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                Assert.True(LicenseServerStatusUtilities.Save(path, table, "Version", "110203", "Title", "1 of 2 in use", out ErrorData error));
                Assert.Equal(new[] { "Title", "Version: 110203", "1 of 2 in use", "", "User,Machine", "ann,pc1" }, File.ReadAllLines(path));
            }
            finally
            {
                File.Delete(path);
            }

            Assert.False(LicenseServerStatusUtilities.Save(Path.Combine(path, "missing", "x.txt"), table, "Version", "1", "T", "D", out ErrorData failed));
            Assert.False(failed.IsEmpty);
        }
    }
}
