/*
 * Accumulates progress in fixed steps and, when an event aggregator is supplied, publishes each
 * new value on the UI thread as a ProcessingValueMessage.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;

namespace SpinFire.Common.Models
{
    public partial class ProgressNotifierModel
    {
        #region Properties

        public double CurrentProgress { get; set; }
        public double ProgressStep { get; set; }
        private readonly IEventAggregator _events;

        #endregion

        #region Methods

        public void StepCompleted(int numberOfCompletedSteps = 1)
        {
            // With a ProgressStep of 2.5, StepCompleted(4) raises CurrentProgress by 10.
            CurrentProgress += ProgressStep * numberOfCompletedSteps;
            _events?.PublishOnUIThread(new ProcessingValueMessage(CurrentProgress));
        }

        #endregion

        public ProgressNotifierModel(IEventAggregator events, double currentProgress, double progressStep)
        {
            _events = events;
            CurrentProgress = currentProgress;
            ProgressStep = progressStep;
        }
    }
}
