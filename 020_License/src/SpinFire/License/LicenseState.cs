using System;

namespace SpinFire.License
{
    /// <summary>
    /// Whether this program runs licensed, and whether it runs a time-limited evaluation.
    /// </summary>
    public sealed class LicenseState
    {
        public static readonly LicenseState Unlicensed = new LicenseState();
        public static readonly LicenseState Licensed = new LicenseState();

        private LicenseState()
        {
        }

        /// <summary>
        /// End of the evaluation the licence grants, or null without a trial licence.
        /// </summary>
        public static DateTime? EvaluationEndDate => ISCommon.IsTrial ? ISCommon.ExpirationDate : null;

        /// <summary>
        /// An evaluation runs until its end date; after that it counts as none.
        /// </summary>
        public static bool IsInEvaluation => EvaluationEndDate.HasValue && EvaluationEndDate.Value > DateTime.Now;

        public static bool IsFullVersion()
        {
            return LicenseManager.IsApplicationLicensed;
        }
    }
}
