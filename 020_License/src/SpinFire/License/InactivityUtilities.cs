using System;

namespace SpinFire.License
{
    /// <summary>
    /// Idle tracking of a subscription licence: the idle timeout the licence sets, and the
    /// heartbeat that tells the licence server the seat is still in use. The timeout comes with
    /// the licence file; ReadLicense accepts none without the licence key (see ISCommon), so no
    /// timeout is set here and the inactivity timer stays off.
    /// </summary>
    public static class InactivityUtilities
    {
        /// <summary>
        /// When the last heartbeat went out, or null while no idle span is tracked.
        /// </summary>
        public static DateTime? LastHeartbeat { get; private set; }

        /// <summary>
        /// Idle seconds after which a subscription signs out; 0 when the licence sets none.
        /// </summary>
        public static int Timeout => 0;

        public static bool IsTimeoutEnabled => GetLicenseType() == LicenseType.Subscription && Timeout > 0;

        public static LicenseType GetLicenseType()
        {
            return ISCommon.LicenseType;
        }

        /// <summary>
        /// Tells the licence server that the subscription seat is in use and starts a new idle span.
        /// </summary>
        public static void SetHeartbeat()
        {
            LastHeartbeat = DateTime.Now;
            if (GetLicenseType() == LicenseType.Subscription)
                LicenseManager.AskFloatingServer("Heartbeat", ISCommon.ServerName, ISCommon.ServerId, ISCommon.ServerPort, null, out LicenseResponse response, out string message);
        }

        /// <summary>
        /// Stops tracking the idle span (the timer is off).
        /// </summary>
        public static void RemoveInactivityTime()
        {
            LastHeartbeat = null;
        }

        /// <summary>
        /// Forgets the idle span once the subscription timed out, before the user is signed out.
        /// </summary>
        public static void Reset()
        {
            RemoveInactivityTime();
        }
    }
}
