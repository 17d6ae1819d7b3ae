/*
 * Receives conversion callbacks as a single-instance WCF service and re-raises them as events for
 * the rest of the application. The constructor hosts this object through Communication under the
 * conversion GUID and opens the host, so callbacks can arrive once the host is open. Progress,
 * error and completion callbacks are marshalled to the UI thread through Caliburn.Micro's
 * Execute.OnUIThreadAsync. The start notification instead sets a flag and raises ServiceStarted on
 * the calling thread. WaitForServiceToStart reads that flag to block until the converter has
 * reported in.
 */
using Caliburn.Micro;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Services;
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace SpinFire.Common.Models
{
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
    public class ConversionNotifierModel : IConverterToMasterCommunication, IConversionNotifier
    {
        private bool _serviceStarted;

        public event EventHandler<ServiceStartedEventArgs> ServiceStarted;
        public event EventHandler<ConversionProgressChangedEventArgs> ConversionProgressValueChanged;
        public event EventHandler<ConversionErrorEventArgs> ErrorOccurred;
        public event EventHandler ConversionCompleted;

        public Task SetProgressValue(int value)
        {
            return Execute.OnUIThreadAsync(() =>
            {
                if (ConversionProgressValueChanged != null)
                {
                    ConversionProgressValueChanged(this, new ConversionProgressChangedEventArgs(value));
                }
            });
        }

        public Task NotifyOfErrorOccurred(string errorMessage)
        {
            return Execute.OnUIThreadAsync(() =>
            {
                if (ErrorOccurred != null)
                {
                    ErrorOccurred(this, new ConversionErrorEventArgs(errorMessage));
                }
            });
        }

        public void NotifyOfServiceStarted(int processId, string endPoint)
        {
            _serviceStarted = true;
            if (ServiceStarted != null)
            {
                ServiceStarted(this, new ServiceStartedEventArgs(processId, endPoint));
            }
        }

        private void CheckIfConversionCompleted()
        {
            if (ConversionCompleted != null)
            {
                ConversionCompleted(this, new EventArgs());
            }
        }

        public Task NotifyOfConversionCompleted()
        {
            return Execute.OnUIThreadAsync(CheckIfConversionCompleted);
        }

        public bool WaitForServiceToStart(int timeout = 30000)
        {
            // Returns true at once if the start was already reported. Otherwise a task polls the
            // flag every 200 ms, and Wait returns false if the flag is not set within timeout
            // milliseconds, which is 30 s by default.
            return _serviceStarted || Task.Factory.StartNew(CheckIfServiceStarted).Wait(timeout);
        }

        private void CheckIfServiceStarted()
        {
            while (!_serviceStarted)
            {
                Thread.Sleep(200);
            }
        }

        public ConversionNotifierModel(Guid conversionGuid)
        {
            var serviceHost = Communication.CreateSpinFireConverterToMasterServiceHost(this, conversionGuid.ToString());
            serviceHost.Open();
        }
    }
}
