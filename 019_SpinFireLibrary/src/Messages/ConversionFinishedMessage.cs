using System;
using SpinFire.Library.ViewModels;

namespace SpinFire.Library.Messages
{
    /// <summary>
    /// A converter process ended a conversion with the given status.
    /// </summary>
    public class ConversionFinishedMessage
    {
        public int ProcessId { get; }
        public Guid ConversionGuid { get; }
        public ConversionFileItemViewModel.ConversionStatus Status { get; }

        public ConversionFinishedMessage(int processId, Guid conversionGuid, ConversionFileItemViewModel.ConversionStatus status)
        {
            ProcessId = processId;
            ConversionGuid = conversionGuid;
            Status = status;
        }
    }
}
