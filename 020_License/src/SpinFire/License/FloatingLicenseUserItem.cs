using System;
using SpinFire.IO.Licensing.Data.Common;

namespace SpinFire.License
{
    /// <summary>
    /// One user holding a licence of a floating-licence server, as its status request lists them.
    /// </summary>
    public sealed class FloatingLicenseUserItem : IUser
    {
        public string UserName { get; set; }

        public string HostName { get; set; }

        public bool IsCheckedOut { get; set; }

        public bool IsBorrowed { get; set; }

        public DateTime ActionLocalDateTime { get; set; }

        public DateTime? ExpirationLocalDateTime { get; set; }
    }
}
