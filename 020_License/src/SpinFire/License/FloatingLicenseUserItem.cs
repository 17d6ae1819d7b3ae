using System;
using SpinFire.IO.Licensing.Data.Common;

namespace SpinFire.IO.Licensing.Data.Common
{
    /// <summary>
    /// A user holding a licence of a floating-licence server.
    /// </summary>
    public interface IUser
    {
        string UserName { get; }

        string HostName { get; }

        bool IsCheckedOut { get; }

        bool IsBorrowed { get; }

        /// <summary>
        /// When the licence was checked out or borrowed, in local time.
        /// </summary>
        DateTime ActionLocalDateTime { get; }

        /// <summary>
        /// When a borrowed or lingering licence ends, in local time; null when it doesn't.
        /// </summary>
        DateTime? ExpirationLocalDateTime { get; }
    }
}

namespace SpinFire.License
{
    /// <summary>
    /// One user of the floating-licence server, as its status lists them.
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
