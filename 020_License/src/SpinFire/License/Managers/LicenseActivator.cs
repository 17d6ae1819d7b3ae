using System;

namespace SpinFire.License.Managers
{
    /// <summary>
    /// The licence check a worker process (the converter) runs before work that needs a licence.
    /// It starts or extends no trial: a trial comes only with a licence file the licence server
    /// hands out, so without a licence (or after the trial) it refuses.
    /// </summary>
    public static class LicenseActivator
    {
        /// <summary>
        /// Valid only while the licence read into licenseInfo is valid and, for a trial, before
        /// its end; daysLeft counts the trial's remaining days (0 without a trial).
        /// interactive is false in processes without a window: nothing is shown either way.
        /// </summary>
        public static LicenseStatus ActivateTrialWorker(LicenseHelper licenseInfo, bool interactive, out int daysLeft)
        {
            daysLeft = 0;
            if (licenseInfo.TrialExpiryUtc.HasValue)
            {
                daysLeft = Math.Max(0, (licenseInfo.TrialExpiryUtc.Value - DateTime.Now).Days);
                if (!LicenseState.IsInEvaluation)
                    return LicenseStatus.Expired;
            }

            return licenseInfo.LicenseStatus;
        }
    }
}
