using System;
using System.Threading;
using HPS;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Waits on the renderer's export notifiers, turning a cancellation or a failed status into a false result with its reason.</summary>
    public static class NotifierManager
    {
        public static bool WaitForNotifier(IONotifier notifier, CancellationToken cancellationToken, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                while (notifier.Status() == IOResult.InProgress)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    Thread.Sleep(50);
                }

                cancellationToken.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException ex)
            {
                notifier.Cancel();
                errorMessage = ex.Message;
                return false;
            }

            IOResult status = notifier.Status();
            if (status == IOResult.Success)
            {
                return true;
            }

            errorMessage = status.ToString();
            return false;
        }
    }
}
