using System;
using SpinFire.License;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// The idle timeout of a subscription licence: after Timeout seconds without input the user is
    /// signed out. No timeout (0) is set unless the licence gives one, so the timer stays off.
    /// </summary>
    public static class InactivityUtilities
    {
        /// <summary>
        /// Seconds of inactivity allowed; 0 turns the timeout off.
        /// </summary>
        public static int Timeout { get; set; }

        public static bool IsTimeoutEnabled => Timeout > 0;

        /// <summary>
        /// When the user was last known to be active (the last heartbeat); null while not tracked.
        /// </summary>
        public static DateTime? LastHeartbeat { get; private set; }

        public static LicenseType GetLicenseType()
        {
            return ISCommon.LicenseType;
        }

        public static void SetHeartbeat()
        {
            LastHeartbeat = DateTime.Now;
        }

        /// <summary>
        /// Forgets the recorded activity time, as when tracking stops.
        /// </summary>
        public static void RemoveInactivityTime()
        {
            LastHeartbeat = null;
        }

        /// <summary>
        /// Called on timeout: the session ends, so its recorded activity goes too.
        /// </summary>
        public static void Reset()
        {
            RemoveInactivityTime();
        }
    }
}
