/*
 * Quartz job factory that builds each job through the default factory, then hands it the event
 * aggregator given at construction.
 */
namespace SpinFire.Common.Utilities.Scheduler
{
    using Caliburn.Micro;
    using Quartz;
    using Quartz.Simpl;
    using Quartz.Spi;

    public class EventJobFactory : SimpleJobFactory
    {
        private readonly IEventAggregator events;

        public override IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
        {
            // The cast throws if a scheduled job type does not implement IEventJob.
            var job = (Interfaces.IEventJob)base.NewJob(bundle, scheduler);

            job.SetEventAggregator(this.events);

            return job;
        }

        public EventJobFactory(IEventAggregator events)
        {
            this.events = events;
        }
    }
}
