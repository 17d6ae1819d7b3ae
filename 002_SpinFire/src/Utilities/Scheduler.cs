using Caliburn.Micro;
using Quartz;
using Quartz.Impl;
using SpinFire.Common.Utilities.Scheduler;
using SpinFire.Common.Utilities.Scheduler.Jobs;
using System.Collections.Specialized;

namespace SpinFire.Utilities
{
    /// <summary>
    /// Runs the main program's timed jobs (the daily news check) on a Quartz scheduler of its own,
    /// whose jobs publish through the event aggregator.
    /// </summary>
    public class Scheduler
    {
        private readonly IScheduler scheduler;

        public Scheduler(IEventAggregator events)
        {
            scheduler = new StdSchedulerFactory(new NameValueCollection { { "quartz.scheduler.instanceName", "SpinFireScheduler" } }).GetScheduler().Result;
            scheduler.JobFactory = new EventJobFactory(events);

            var newsJob = JobBuilder.Create<CheckNewsUpdatesJob>().Build();
            var newsTrigger = TriggerBuilder.Create().StartNow().WithSimpleSchedule(s => s.WithIntervalInHours(24).RepeatForever()).Build();
            scheduler.ScheduleJob(newsJob, newsTrigger);
            scheduler.Start();
        }

        /// <summary>
        /// Stops the jobs; called when the main window closes.
        /// </summary>
        public void Shutdown()
        {
            scheduler.Shutdown();
        }
    }
}
