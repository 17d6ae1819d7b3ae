using System.Threading;
using SpinFire.Core.Diagnostics;

namespace SpinFire.License
{
    public sealed partial class LicenseHelper
    {
        public LicenseStatus ActivateOnline(string seatId, CancellationTokenSource cancellationTokenSource, out ErrorData errorData)
        {
            return ISCommon.ActivateOnline(seatId, cancellationTokenSource, true, out errorData);
        }

        /// <summary>
        /// Transfers the seat last activated to this machine; auth carries the server's answer.
        /// </summary>
        public LicenseStatus ActivateOnline(CancellationTokenSource cancellationTokenSource, out string auth, out ErrorData errorData)
        {
            return ISCommon.OnlineSeatTransfer(cancellationTokenSource, out auth, out errorData);
        }
    }
}
