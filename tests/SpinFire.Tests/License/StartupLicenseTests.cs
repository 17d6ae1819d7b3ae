using System.IO;
using SpinFire.License;
using SpinFire.Workspace.Managers;
using Xunit;

namespace SpinFire.Tests.License
{
    [Collection("LicenseServerSetting")]
    public class StartupLicenseTests
    {
        [Fact]
        public void TheStartReadsTheLicenceFileUnlessInReaderMode()
        {
            bool installed = File.Exists(WorkspaceManager.LicenseFilePath);
            string other = Path.GetTempFileName();
            try
            {
                // The status before the start is the other one than the licence file's place gives.
                File.WriteAllText(other, "not a licence");
                LicenseStatus before = LicenseManager.ReadLicense(installed ? other + ".missing" : other, out _);

                Assert.Equal(before, WorkspaceManager.IsReaderLicenseValid(true, true, out _));
                LicenseStatus read = WorkspaceManager.IsReaderLicenseValid(true, false, out bool isOffline);

                Assert.Equal(installed ? LicenseStatus.InvalidLicenseFile : LicenseStatus.FileNotFound, read);
                Assert.NotEqual(before, read);
                Assert.False(isOffline);
                Assert.False(WorkspaceManager.IsReaderLicenseValid());
            }
            finally
            {
                File.Delete(other);
            }
        }
    }
}
