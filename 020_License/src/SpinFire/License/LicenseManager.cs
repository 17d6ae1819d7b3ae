using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;

namespace SpinFire.License
{
    /// <summary>
    /// Reads this program's licence: activates a seat against the licence server and reads the
    /// licence file the server hands out. Until a licence file is read and extracted, the program
    /// is not licensed and runs in reader mode.
    /// </summary>
    public static partial class LicenseManager
    {
        /// <summary>
        /// Environment variable that holds the licence server address, e.g.
        /// http://127.0.0.1:8642/ for the stand-in under stubs/LicenseServer.
        /// </summary>
        public const string ServerAddressSetting = "SPINFIRE_LICENSE_SERVER";

        private static LicenseStatus licenseStatus = LicenseStatus.FileNotFound;
        private static bool licenseExtracted;

        /// <summary>
        /// The features that the licence file read grants; only a licence file read as valid
        /// fills it.
        /// </summary>
        private static readonly HashSet<string> grantedFeatures = new HashSet<string>();

        /// <summary>
        /// The seat last activated on this machine.
        /// </summary>
        internal static string SeatId { get; private set; } = string.Empty;

        /// <summary>
        /// Status of the last licence file read.
        /// </summary>
        internal static LicenseStatus Status => licenseStatus;

        /// <summary>
        /// Address of the proxy that requests to the licence server go through, or empty.
        /// </summary>
        internal static string ProxyServerAddress
        {
            get
            {
                string address = Environment.GetEnvironmentVariable(ServerAddressSetting);
                if (string.IsNullOrWhiteSpace(address) || WebRequest.DefaultWebProxy == null)
                    return string.Empty;
                Uri server = new Uri(address);
                Uri proxy = WebRequest.DefaultWebProxy.GetProxy(server);
                return proxy == null || proxy == server ? string.Empty : proxy.ToString();
            }
        }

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
        /// Features come with the licence file: a feature is licensed only when the licence file
        /// read grants it. Without a licence file read as valid no feature is licensed.
        /// </summary>
        public static bool IsLicensed(string feature)
        {
            return IsApplicationLicensed && feature != null && grantedFeatures.Contains(feature);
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
            return ReadCredentials(seatId, identity, truncatedSeatId, false, cancellationTokenSource);
        }

        /// <summary>
        /// A transfer asks the server to move the seat, active on another machine, to this one.
        /// </summary>
        private static LicenseResponse ReadCredentials(string seatId, string identity, string truncatedSeatId, bool transfer, CancellationTokenSource cancellationTokenSource)
        {
            var fields = new Dictionary<string, string>
            {
                { "SeatID", seatId },
                { "Identity", identity },
                { "TruncatedID", truncatedSeatId },
            };
            if (transfer)
                fields.Add("Transfer", "true");

            string address = Environment.GetEnvironmentVariable(ServerAddressSetting);
            if (string.IsNullOrWhiteSpace(address))
                throw new InvalidOperationException("no licence server is set (" + ServerAddressSetting + ")");
            return new LicenseResponse(Post(address, new FormUrlEncodedContent(fields), cancellationTokenSource));
        }

        /// <summary>
        /// Asks the floating-licence server at serverName:serverPort for its licences. Every
        /// failure comes back as a status.
        /// </summary>
        public static LicenseStatus GetServerStatus(string serverName, string serverId, string serverPort, out int availableLicenses, out int totalLicenses, out List<FloatingLicenseUserItem> licenses, out int status)
        {
            availableLicenses = totalLicenses = status = 0;
            licenses = new List<FloatingLicenseUserItem>();
            LicenseStatus result = AskFloatingServer("Status", serverName, serverId, serverPort, null, out LicenseResponse response, out string message);
            if (result != LicenseStatus.None)
                return result;
            totalLicenses = availableLicenses = response.Message.NumFloatingSeats;
            return availableLicenses > 0 ? LicenseStatus.None : LicenseStatus.NoLicenseAvailable;
        }

        /// <summary>
        /// Activates a seat against the licence server, as the activation tool does. A licence
        /// file in the reply is read like any other (ReadLicense).
        /// </summary>
        internal static LicenseStatus ActivateSeat(string seatId, bool transfer, CancellationTokenSource cancellationTokenSource, out string message)
        {
            message = string.Empty;
            SeatId = seatId;
            if (string.IsNullOrEmpty(seatId) || seatId.Length < 15)
                return LicenseStatus.InvalidSeatId;

            // Keyed as in the activation tool (003): 23-character seats on the invocation
            // identity, others on the product identity. The seat key is not part of this
            // repository; the tool's placeholder stands in its place.
            string identity = seatId.Length == 23 ? new InvocationIdentity().ToString() : new ProductIdentity("ACTY").ToString();
            string truncatedSeatId = new SeatIdentity.TruncatedId(seatId, "<SEAT_KEY_PLACEHOLDER>", identity).ToString();
            LicenseResponse response;
            try
            {
                response = ReadCredentials(seatId, identity, truncatedSeatId, transfer, cancellationTokenSource);
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested ? LicenseStatus.ActivationCancelled : LicenseStatus.ConnectionError;
            }
            return ReadReply(response, out message);
        }

        /// <summary>
        /// Checks out a licence from the floating-licence server at serverName:serverPort.
        /// </summary>
        internal static LicenseStatus CheckoutFloating(string serverName, string serverId, string serverPort, CancellationTokenSource cancellationTokenSource, out string message)
        {
            LicenseStatus result = AskFloatingServer("Checkout", serverName, serverId, serverPort, cancellationTokenSource, out LicenseResponse response, out message);
            return result != LicenseStatus.None ? LicenseStatus.CouldNotCheckoutLicense : ReadReply(response, out message);
        }

        /// <summary>
        /// Sends an action (Status, Checkout, Return) to the floating-licence server at
        /// serverName:serverPort; None when it answers OK.
        /// </summary>
        internal static LicenseStatus AskFloatingServer(string action, string serverName, string serverId, string serverPort, CancellationTokenSource cancellationTokenSource, out LicenseResponse response, out string message)
        {
            response = null;
            message = string.Empty;
            try
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "Action", action },
                    { "ServerName", serverName },
                    { "ServerID", serverId },
                    { "ServerPort", serverPort },
                });
                response = new LicenseResponse(Post(new UriBuilder("http", serverName, int.Parse(serverPort)).Uri.ToString(), content, cancellationTokenSource));
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return LicenseStatus.ConnectionError;
            }

            // A reply without a message hands on an empty one, which callers show as it is.
            message = response.Message.UserMessage ?? string.Empty;
            if (response.ProxyAccessPending)
                return LicenseStatus.ProxyAuthenticationRequired;
            return response.Message.Success && response.Message.Result == "OK" ? LicenseStatus.None : LicenseStatus.LicenseServerError;
        }

        private static LicenseStatus ReadReply(LicenseResponse response, out string message)
        {
            message = response.Message.UserMessage ?? string.Empty;
            if (response.ProxyAccessPending)
                return LicenseStatus.ProxyAuthenticationRequired;
            if (string.IsNullOrWhiteSpace(response.Message.LicenseFile) || response.Message.Result != "OK")
                return LicenseStatus.ActivationFailed;

            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, response.Message.LicenseFile);
                return ReadLicense(path, out int errorCode);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Reads a licence file. A licence is accepted only when its signature verifies against
        /// the licence key; no key ships with this build, so no file reads as valid and the
        /// program stays unlicensed.
        /// </summary>
        public static LicenseStatus ReadLicense(string path, out int errorCode)
        {
            licenseExtracted = false;
            grantedFeatures.Clear();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                licenseStatus = LicenseStatus.FileNotFound;
            else
                licenseStatus = LicenseStatus.InvalidLicenseFile;
            errorCode = (int)licenseStatus;
            return licenseStatus;
        }

        /// <summary>
        /// Drops the licence read and the seat, leaving the program unlicensed.
        /// </summary>
        internal static void Deactivate()
        {
            licenseStatus = LicenseStatus.FileNotFound;
            licenseExtracted = false;
            grantedFeatures.Clear();
            SeatId = string.Empty;
        }

        private static HttpResponseMessage Post(string address, HttpContent content, CancellationTokenSource cancellationTokenSource)
        {
            using (var client = new HttpClient(new HttpClientHandler { DefaultProxyCredentials = ProxySettings.Credential }))
            {
                CancellationToken token = cancellationTokenSource?.Token ?? CancellationToken.None;
                return client.PostAsync(address, content, token).GetAwaiter().GetResult();
            }
        }
    }
}
