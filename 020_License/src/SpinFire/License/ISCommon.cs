using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace SpinFire.License
{
    /// <summary>
    /// The licence as the options' Manage page shows and changes it. Licence details (type,
    /// holder, dates, floating server) come from a licence file that ReadLicense accepted;
    /// ReadLicense accepts none without the licence key, which does not ship here, so they read
    /// as "no licence".
    /// </summary>
    public static partial class ISCommon
    {
        public static bool HasLicense => LicenseManager.IsApplicationLicensed;

        public static LicenseState LicenseState => HasLicense ? LicenseState.Licensed : LicenseState.Unlicensed;

        public static LicenseType LicenseType => LicenseType.NoLicense;

        public static bool IsTrial => false;

        public static bool IsFloatingLicenseInUse => HasLicense && LicenseType == LicenseType.Floating;

        public static string UserName => string.Empty;

        public static string MaintenanceBuild => string.Empty;

        public static EndDataMode ExpirationDateType => EndDataMode.Unknown;

        public static DateTime? ExpirationDate => null;

        public static EndDataMode MaintenanceDateType => EndDataMode.Unknown;

        public static DateTime? MaintenanceExpirationDate => null;

        public static string ServerName => string.Empty;

        public static string ServerId => string.Empty;

        public static string ServerPort => string.Empty;

        public static string Seat => LicenseManager.SeatId;

        public static string ComputerId => new InvocationIdentity().ToString();

        public static string ProxyServerAddress => LicenseManager.ProxyServerAddress;

        public static LicenseStatus InstallLicense(string path, out int errorCode)
        {
            return LicenseManager.ReadLicense(path, out errorCode);
        }

        public static LicenseStatus ActivateFloating(string serverName, string serverId, string serverPort, CancellationTokenSource cancellationTokenSource, out string errorMessage)
        {
            return LicenseManager.CheckoutFloating(serverName, serverId, serverPort, cancellationTokenSource, out errorMessage);
        }

        public static LicenseStatus SeatStatusRequest(string serverName, string serverId, string serverPort, out int totalSeats, out int inUseSeats, out List<FloatingLicenseUserItem> seats, out int errorCode)
        {
            LicenseStatus status = LicenseManager.GetServerStatus(serverName, serverId, serverPort, out int available, out totalSeats, out List<FloatingLicenseUserItem> licenses, out errorCode);
            inUseSeats = totalSeats - available;
            seats = licenses;
            return status;
        }

        /// <summary>
        /// Puts the seat and this computer's ID on the clipboard, for a transfer by hand.
        /// </summary>
        public static void TransferSeatCodesToClipboard()
        {
            string text = "Seat ID: " + Seat + Environment.NewLine + "Computer ID: " + ComputerId;
            // The clipboard needs a single-threaded apartment; callers run on worker threads.
            var thread = new Thread(() => Clipboard.SetText(text));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }
    }
}
