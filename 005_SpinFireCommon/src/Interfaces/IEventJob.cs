namespace SpinFire.Common.Interfaces
{
    using Caliburn.Micro;
    using Quartz;

    /// <summary>
    /// Interface for sending timed messages to components that are not directly connected
    /// </summary>
    public interface IEventJob : IJob
    {
        /// <summary>
        /// Sets the event aggregator
        /// </summary>
        /// <param name="events">The new event aggregator</param>
        void SetEventAggregator(IEventAggregator events);
    }
}
