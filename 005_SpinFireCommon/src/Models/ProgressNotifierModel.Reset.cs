using Caliburn.Micro;
using SpinFire.Common.Messages;

namespace SpinFire.Common.Models
{
    public partial class ProgressNotifierModel
    {
        /// <summary>The aggregator the progress is published on (null: none).</summary>
        public IEventAggregator Events => _events;

        /// <summary>Starts the progress again from zero with the message shown.</summary>
        public void ResetProgressBarWithMessage(string message)
        {
            CurrentProgress = 0;
            _events?.PublishOnUIThread(new ProcessingMessageMessage(message));
            _events?.PublishOnUIThread(new ProcessingValueMessage(CurrentProgress));
        }
    }
}
