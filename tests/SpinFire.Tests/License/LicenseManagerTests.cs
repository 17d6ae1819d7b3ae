using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SpinFire.License;
using Xunit;

namespace SpinFire.Tests.License
{
    [Collection("LicenseServerSetting")]
    public class LicenseManagerTests
    {
        [Fact]
        public void AnInvalidLicenceFileLeavesTheProgramUnlicensed()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "not a licence");
                Assert.Equal(LicenseStatus.InvalidLicenseFile, LicenseManager.ReadLicense(path, out int errorCode));
                Assert.NotEqual(0, errorCode);
                Assert.False(LicenseManager.LicenseWasExtracted());
                Assert.False(LicenseManager.IsLicensedOrReaderModeWarningsDisabled);
                Assert.Equal(LicenseStatus.FileNotFound, LicenseManager.ReadLicense(path + ".missing", out errorCode));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void InvocationIdentityIsFourCharactersAndSixDigits()
        {
            string identity = new InvocationIdentity().ToString();
            Assert.Equal(10, identity.Length);
            Assert.Matches("^.{4}[0-9]{6}$", identity);
            Assert.Equal(identity, new InvocationIdentity().ToString());
        }

        [Fact]
        public void TruncatedIdIsCaseBlindAndKeyedOnTheIdentity()
        {
            string id = new SeatIdentity.TruncatedId("ABCDE-FGHIJ-KLMNO", "key", "ACTY123456").ToString();
            Assert.Matches("^[0-9A-F]{10}$", id);
            Assert.Equal(id, new SeatIdentity.TruncatedId("abcde-fghij-klmno", "KEY", "acty123456").ToString());
            Assert.NotEqual(id, new SeatIdentity.TruncatedId("ABCDE-FGHIJ-KLMNO", "key", "ACTY654321").ToString());
        }

        /// <summary>A loopback server on a free port that answers one request with the code and body.</summary>
        private static HttpListener Answer(HttpStatusCode code, string body, out int port)
        {
            port = Loopback.FreePort();

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                var context = listener.GetContext();
                context.Response.StatusCode = (int)code;
                context.Response.StatusDescription = "reason";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
            return listener;
        }

        private static LicenseResponse Reply(HttpStatusCode code, string body = "")
        {
            var listener = Answer(code, body, out int port);
            string address = "http://127.0.0.1:" + port + "/";
            string previous = Environment.GetEnvironmentVariable(LicenseManager.ServerAddressSetting);
            Environment.SetEnvironmentVariable(LicenseManager.ServerAddressSetting, address);
            try
            {
                return LicenseManager.ReadCredentials("ABCDE-FGHIJ-KLMNO", "ACTY123456", "0001E240", null);
            }
            finally
            {
                Environment.SetEnvironmentVariable(LicenseManager.ServerAddressSetting, previous);
                listener.Close();
            }
        }

        [Fact]
        public void ServerReplyIsReadFromItsXml()
        {
            var reply = Reply(HttpStatusCode.OK,
                "<lm:Message xmlns:lm=\"http://www.pellenix.com/namespaces/LM\"><Result>OK</Result><SeatID>S1</SeatID>" +
                "<LicenseFile>data</LicenseFile><NumFloatingSeats>3</NumFloatingSeats><Success>true</Success></lm:Message>");
            Assert.Equal("OK", reply.Message.Result);
            Assert.Equal("S1", reply.Message.SeatId);
            Assert.Equal("data", reply.Message.LicenseFile);
            Assert.Equal(3, reply.Message.NumFloatingSeats);
            Assert.True(reply.Message.Success);
            Assert.False(reply.ProxyAccessPending);
        }

        [Fact]
        public void FailedRepliesAreReportedNotThrown()
        {
            var proxy = Reply(HttpStatusCode.ProxyAuthenticationRequired);
            Assert.True(proxy.ProxyAccessPending);
            Assert.False(proxy.Message.Success);

            var error = Reply(HttpStatusCode.InternalServerError);
            Assert.False(error.ProxyAccessPending);
            Assert.Equal("reason", error.Message.UserMessage);

            var garbage = Reply(HttpStatusCode.OK, "<Message>");
            Assert.False(garbage.Message.Success);
            Assert.False(string.IsNullOrEmpty(garbage.Message.UserMessage));
        }

        [Fact]
        public void AFloatingRefusalWithoutAMessageIsReportedWithAnEmptyOne()
        {
            // The Manage page shows the refusal through the message it gets back (ToString on it).
            using (Answer(HttpStatusCode.OK, "<lm:Message xmlns:lm=\"http://www.pellenix.com/namespaces/LM\"><Result>REFUSED</Result><Success>false</Success></lm:Message>", out int port))
            {
                Assert.Equal(LicenseStatus.CouldNotCheckoutLicense, ISCommon.ActivateFloating("127.0.0.1", "server", port.ToString(), null, out string message));
                Assert.Equal(string.Empty, message);
            }
        }

        [Fact]
        public void NoFeatureIsLicensedWithoutAValidLicenceFile()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "ConversionModule PellenixAuthoring");
                LicenseManager.ReadLicense(path, out _);
                Assert.False(LicenseManager.IsLicensed(LicenseManager.LicenseFeatures.ConversionModule));
                Assert.False(LicenseManager.PellenixAuthoringPermitted);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
