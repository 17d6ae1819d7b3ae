using System.Threading;
using SpinFire.Core.Diagnostics;

namespace SpinFire.License
{
    public static partial class ISCommon
    {
        /// <summary>
        /// Activates a seat online. The server applies the seat limits; checkLimits is not sent.
        /// </summary>
        public static LicenseStatus ActivateOnline(string seatId, CancellationTokenSource cancellationTokenSource, bool checkLimits, out ErrorData errorData)
        {
            LicenseStatus status = LicenseManager.ActivateSeat(seatId, false, cancellationTokenSource, out string message);
            errorData = status == LicenseStatus.None ? default(ErrorData) : new ErrorData(message);
            return status;
        }

        /// <summary>
        /// Moves the seat last activated, active on another machine, to this one.
        /// </summary>
        public static LicenseStatus OnlineSeatTransfer(CancellationTokenSource cancellationTokenSource, out string errorMessage, out ErrorData errorData)
        {
            LicenseStatus status = LicenseManager.ActivateSeat(Seat, true, cancellationTokenSource, out errorMessage);
            errorData = status == LicenseStatus.None ? default(ErrorData) : new ErrorData(errorMessage);
            return status == LicenseStatus.ActivationFailed ? LicenseStatus.SeatTransferFailed : status;
        }
    }
}
