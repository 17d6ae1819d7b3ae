/*
 * Turns license status codes into localized messages and passes floating-license server queries on
 * to ISCommon. Each message is built from application resources. Statuses not listed in the switch
 * produce an empty string.
 */
using System.Collections.Generic;
using System.Windows;
using SpinFire.License;
using SpinFire.Common.Managers;

namespace SpinFire.Common.Utilities
{
    public static partial class LicenseUtilities
    {
        public static string GetStatusDescription(this LicenseStatus licenseStatus, string additionalErrorMessage = null)
        {
            // Null is normalised to empty, so the emptiness checks below and the string.Format
            // calls always receive a string.
            additionalErrorMessage = additionalErrorMessage ?? string.Empty;
            switch (licenseStatus)
            {
                case LicenseStatus.BorrowedTooLong:
                    // The three borrow-related failures share a pattern: the status-specific text,
                    // then a space, then the LicenseConfiguration text.
                    return $"{Application.Current.TryFindResource("LicenseBorrowTooLong")} {Application.Current.TryFindResource("LicenseConfiguration")}";
                case LicenseStatus.BorrowingExcluded:
                    return $"{Application.Current.TryFindResource("LicenseBorrowingExcluded")} {Application.Current.TryFindResource("LicenseConfiguration")}";
                case LicenseStatus.NoLicensesToBorrow:
                    return $"{Application.Current.TryFindResource("NoLicensesToBorrow")} {Application.Current.TryFindResource("LicenseConfiguration")}";
                case LicenseStatus.ConnectionError:
                    // The extra message is added in parentheses only when it is non-empty. With
                    // "timeout" this gives the server message followed by " (timeout)"; with null
                    // or "" it gives the server message alone.
                    return Application.Current.TryFindResource("ServerErrorMessage").ToString() + (string.IsNullOrEmpty(additionalErrorMessage) ? string.Empty : $" ({additionalErrorMessage})");
                case LicenseStatus.BorrowError:
                    // Here the extra message goes through string.Format as its first argument, so
                    // it appears wherever the resource text places it, rather than in parentheses.
                    return $"{string.Format(Application.Current.TryFindResource("BorrowLicenseErrorMessage").ToString(), additionalErrorMessage)} {Application.Current.TryFindResource("LicenseConfiguration")}";
                case LicenseStatus.ReturnError:
                   return string.Format(Application.Current.TryFindResource("ReturnLicenseErrorMessage").ToString(), additionalErrorMessage) ?? "";
                case LicenseStatus.Locked:
                    return Application.Current.TryFindResource("AllFloatingLicensesInUse").ToString();
                case LicenseStatus.VersionNotSupported:
                    return Application.Current.TryFindResource("VersionNotSupported").ToString();
                case LicenseStatus.FloatingLicenseStartupFailure:
                    return $"{Application.Current.TryFindResource("ActivationFailed")} {Application.Current.TryFindResource("FloatingLicenseErrorMessage")}" + (string.IsNullOrEmpty(additionalErrorMessage) ? string.Empty : $" ({additionalErrorMessage})");
                case LicenseStatus.ActivationCancelled:
                    return Application.Current.TryFindResource("ActivationCancelled").ToString();
                case LicenseStatus.OutOfMaintenance:
                    return Application.Current.TryFindResource("OutOfMaintenance").ToString();
                case LicenseStatus.Invalid:
                    return Application.Current.TryFindResource("InvalidLicenseFile").ToString();
                case LicenseStatus.ProxyAuthenticationRequired:
                    return $"{Application.Current.TryFindResource("ActivationFailed")} {Application.Current.TryFindResource("ProxyAuthenticationRequired")}";
                // Any status without a case here, including success values, yields an empty
                // description.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Asks the floating-licence server for its licences and the users holding them.
        /// </summary>
        public static LicenseStatus GetLicenseServerStatus(string serverId, string serverName, string serverPort, out int served, out int inUse, out List<FloatingLicenseUserItem> users, out int error)
        {
            // The server name and id are passed in the opposite order from this method's own
            // parameters. All four counts and the user list come straight back through the out
            // parameters.
            return ISCommon.SeatStatusRequest(serverName, serverId, serverPort, out served, out inUse, out users, out error);
        }
    }
}
