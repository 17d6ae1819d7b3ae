using System;
using System.IO;
using System.Reflection;
using SpinFire.License;

namespace SpinFire.Common.Utilities
{
    public static partial class ApplicationProperties
    {
        /// <summary>
        /// True when the licence held never expires (the licence front end gives its expiry as
        /// Forever); false without a licence.
        /// </summary>
        public static bool Perpetual => LicenseHelper.Instance.LicenseExpiryUtc == DateTimeZero.Forever;

        /// <summary>
        /// The day this build was made (the time its assembly was written); a licence's
        /// maintenance must run at least until then.
        /// </summary>
        public static DateTime ReleaseDate => File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
    }
}
