using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace SpinFire.License
{
    /// <summary>
    /// Reads this program's licence: activates a seat against the licence server and reads the
    /// licence file the server hands out. Until a licence file is read and extracted, the program
    /// is not licensed and runs in reader mode.
    /// </summary>
    public static class LicenseManager
    {
        /// <summary>
        /// Environment variable that holds the licence server address, e.g.
        /// http://127.0.0.1:8642/ for the stand-in under stubs/LicenseServer.
        /// </summary>
        public const string ServerAddressSetting = "SPINFIRE_LICENSE_SERVER";

        private static LicenseStatus licenseStatus = LicenseStatus.FileNotFound;
        private static bool licenseExtracted;

        /// <summary>
        /// True only when the last licence file read was a full licence and was extracted.
        /// </summary>
        public static bool IsApplicationLicensed => licenseStatus == LicenseStatus.Full && licenseExtracted;

        /// <summary>
        /// No option to silence the reader-mode warnings exists, so this is the licence state.
        /// </summary>
        public static bool IsLicensedOrReaderModeWarningsDisabled => IsLicensed();

        public static bool IsLicensed()
        {
            return IsApplicationLicensed;
        }

        /// <summary>
        /// Features come with the licence file; without one no feature is licensed.
        /// </summary>
        public static bool IsLicensed(string feature)
        {
            return IsApplicationLicensed && !string.IsNullOrEmpty(feature);
        }

        public static bool LicenseWasExtracted()
        {
            return licenseExtracted;
        }

        /// <summary>
        /// Sends the seat with the identity it is keyed on to the licence server and returns its
        /// reply. Throws when no server is set or it cannot be reached.
        /// </summary>
        public static LicenseResponse ReadCredentials(string seatId, string identity, string truncatedSeatId, CancellationTokenSource cancellationTokenSource)
        {
            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "SeatID", seatId },
                { "Identity", identity },
                { "TruncatedID", truncatedSeatId },
            });
            return new LicenseResponse(Post(content, cancellationTokenSource));
        }

        /// <summary>
        /// Asks a floating-licence server for its licences. Every failure comes back as a status.
        /// </summary>
        public static LicenseStatus GetServerStatus(string serverName, string serverId, string serverPort, out int availableLicenses, out int totalLicenses, out List<LicenseInformation> licenses, out int status)
        {
            availableLicenses = totalLicenses = status = 0;
            licenses = new List<LicenseInformation>();
            LicenseResponse response;
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "ServerName", serverName },
                    { "ServerID", serverId },
                    { "ServerPort", serverPort },
                });
                response = new LicenseResponse(Post(content, null));
            }
            catch (Exception)
            {
                return LicenseStatus.ConnectionError;
            }

            if (response.ProxyAccessPending)
                return LicenseStatus.ProxyAuthenticationRequired;
            if (!response.Message.Success || response.Message.Result != "OK")
                return LicenseStatus.LicenseServerError;
            totalLicenses = response.Message.NumFloatingSeats;
            availableLicenses = totalLicenses;
            return availableLicenses > 0 ? LicenseStatus.None : LicenseStatus.NoLicenseAvailable;
        }

        /// <summary>
        /// Reads a licence file. A licence is accepted only when its signature verifies against
        /// the licence key; no key ships with this build, so no file reads as valid and the
        /// program stays unlicensed.
        /// </summary>
        public static LicenseStatus ReadLicense(string path, out int errorCode)
        {
            licenseExtracted = false;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                licenseStatus = LicenseStatus.FileNotFound;
            else
                licenseStatus = LicenseStatus.InvalidLicenseFile;
            errorCode = (int)licenseStatus;
            return licenseStatus;
        }

        private static HttpResponseMessage Post(HttpContent content, CancellationTokenSource cancellationTokenSource)
        {
            string address = Environment.GetEnvironmentVariable(ServerAddressSetting);
            if (string.IsNullOrWhiteSpace(address))
                throw new InvalidOperationException("no licence server is set (" + ServerAddressSetting + ")");

            using (var client = new HttpClient())
            {
                CancellationToken token = cancellationTokenSource?.Token ?? CancellationToken.None;
                return client.PostAsync(address, content, token).GetAwaiter().GetResult();
            }
        }
    }
}
