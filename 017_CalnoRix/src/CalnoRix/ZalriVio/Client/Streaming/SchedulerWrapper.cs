using log4net;

using Quartz;
using Quartz.Impl;

using CalnoRix.ZalriVio.Infra;
using CalnoRix.Core.CalnoRix.Async;

namespace CalnoRix.ZalriVio.Client.Streaming
{
    /// <summary>
    /// Runs the data-collection job on a repeating Quartz trigger every configured number of
    /// minutes.
    /// </summary>
    public class SchedulerWrapper : IStartStop
    {
        private const string triggerKey = "RetrievingDataTrigger";
        private readonly int m_collectDataIntervalMin;
        private readonly IJobDetail m_collectDataJob;

        private readonly IScheduler m_scheduler;
        private readonly TriggerKey TriggerKeyRetrieving = new TriggerKey(triggerKey);

        public SchedulerWrapper(IScheduler scheduler,
                                IJobDetail collectDataJob,
                                int collectDataIntervalMin)
        {
            m_scheduler = scheduler;
            m_collectDataJob = collectDataJob;
            m_collectDataIntervalMin = collectDataIntervalMin;
        }

        /// <summary>
        /// The logger name belongs to another class, so its output appears under that name.
        /// </summary>
        private static readonly ILog s_logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.ScheduledStreamingActivityRecorder");

        public void Start()
        {
            // The trigger is registered before the scheduler starts so the first fire time is
            // already set.
            StartInternal(m_collectDataIntervalMin);
            // The start task is not awaited; Start returns before the scheduler is running, and a
            // failure to start is not seen here.
            var dummyTask = m_scheduler.Start();
        }

        public void Stop()
        {
            m_scheduler.Shutdown();
        }

        private void StartInternal(int collectDataMinMin)
        {
            var retrivingTrigger = GetHourlyTrigger(collectDataMinMin);
            // Reusing the fixed trigger key avoids a duplicate-key error on a second start: an
            // existing trigger is replaced, otherwise the job is scheduled fresh.
            if (AsyncHelper.RunThreadPoolHack(async () => await m_scheduler.CheckExists(TriggerKeyRetrieving)))
            {
                m_scheduler.RescheduleJob(TriggerKeyRetrieving, retrivingTrigger);
            }
            else
            {
                m_scheduler.ScheduleJob(m_collectDataJob, retrivingTrigger);
            }
        }

        private ITrigger GetHourlyTrigger(int collectDataMinMin)
        {
            // The first fire is aligned to the next minute that is a multiple of the interval,
            // e.g. interval 15 at 10:07 starts at 10:15. Quartz only accepts values from 0 to 59
            // here.
            var startAt = DateBuilder.NextGivenMinuteDate(null, collectDataMinMin);

            return TriggerBuilder.Create()
                                 .WithIdentity(TriggerKeyRetrieving)
                                 .StartAt(startAt)
                                 .WithSimpleSchedule(builder => builder.WithIntervalInMinutes(collectDataMinMin).RepeatForever())
                                 .Build();
        }
    }
}
