/*
 * Passes conversion events from the converter to the master over a named-pipe channel. The
 * constructor subscribes the instance to ProcessingValueMessage on the shared event aggregator.
 * CreateNewConverterToMasterConnection sets up a channel per conversion, keyed by the conversion
 * guid. Each notifying method returns silently while no channel is set, and sends asynchronously
 * otherwise.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Services;
using SpinFire.Common.Utilities;

namespace SpinFire.Converter
{
    public class ConverterNotificationToMaster : IHandle<ProcessingValueMessage>
    {
        private int _oldProc;
        private bool _isImportNow = false;
        private IConverterToMasterCommunication _client;

        public bool IsImportNow
        {
            get => _isImportNow;
            set => _isImportNow = value;
        }

        public IConverterToMasterCommunication PipeChannel
        {
            get => _client;
            set => _client = value;
        }

        public void CreateNewConverterToMasterConnection(
            string conversionGuid
        )
        {
            // Resets the last sent percentage so values from the previous conversion do not
            // suppress the new one's progress.
            _oldProc = 0;
            var fac = new ServiceClientWrapper<IConverterToMasterCommunication>(
                "net.pipe://localhost/SpinFireConverterToMaster/",
                conversionGuid
            );

            PipeChannel = fac.GetPipeChannel();
        }

        public void ConversionCompleted()
        {
            if (PipeChannel == null)
                return;

            PipeChannelUtilities.ExecuteSafeAsync(
                PipeChannel,
                (client) => client.NotifyOfConversionCompleted()
            );
        }

        public void NotifyOfErrorOccurred(string errorMessage)
        {
            if (PipeChannel == null)
                return;

            PipeChannelUtilities.ExecuteSafeAsync(
                PipeChannel,
                (client) => client.NotifyOfErrorOccurred(errorMessage)
            );
        }

        public void Handle(ProcessingValueMessage message)
        {
            if (PipeChannel == null)
                return;

            // Import fills 0–50 % and the later stage 50–100 %. For example, ProcessingValue 0.4
            // gives value 40, so proc is 20 while importing and 70 afterwards; the cast truncates.
            var value = message.ProcessingValue * 100;
            var proc = (int)(IsImportNow ? value / 2 : 50 + value / 2);

            // Only changed percentages go to the master, limiting pipe traffic.
            if (proc == _oldProc)
                return;

            _oldProc = proc;

            PipeChannelUtilities.ExecuteSafeAsync(
                PipeChannel,
                (client) => client.SetProgressValue(proc)
            );
        }

        public ConverterNotificationToMaster(IEventAggregator events)
        {
            events.Subscribe(this);
        }
    }
}
