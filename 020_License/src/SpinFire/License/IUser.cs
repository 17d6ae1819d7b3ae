using System;

namespace SpinFire.IO.Licensing.Data.Common
{
    /// <summary>
    /// A user of a floating licence: who holds it, on which machine, since when and until when.
    /// </summary>
    public interface IUser
    {
        string UserName { get; }

        string HostName { get; }

        bool IsCheckedOut { get; }

        bool IsBorrowed { get; }

        DateTime ActionLocalDateTime { get; }

        DateTime? ExpirationLocalDateTime { get; }
    }
}
