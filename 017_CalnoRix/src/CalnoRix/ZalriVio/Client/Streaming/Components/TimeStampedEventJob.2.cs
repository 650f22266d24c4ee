/*
 * A Quartz job that runs one aggregation tick. It reads the stats callback and the interval
 * manager from the job data map, stamps a task with the scheduled fire time and runs it on the
 * thread pool, logging the start, the end and any failure. A fire with no scheduled time runs
 * nothing but is still logged as finished.
 */
using System;
using System.Threading.Tasks;
using log4net;
using Quartz;
using Quartz.Impl;
using Quartz.Util;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public partial class TimeStampedEventJob
    {
        private static ILog log = LogManager.GetLogger(typeof(TimeStampedEventJob));
        /// <summary>
        /// Static, so it is shared by all instances; it is raised once per Execute call and used
        /// only in the log lines.
        /// </summary>
        private static int counter = 0;

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                log.Info($"Starting to aggregate the data counter={++counter}.");

                var sheduledTask = new ScheduledTask();

                var eventMergerMap = context.JobDetail.JobDataMap;
                // A stored value of another type makes the cast throw, and the catch below logs
                // it.
                sheduledTask.ReportStreamingStats = (Action)eventMergerMap["ReportStreamingStats"];
                sheduledTask.IntervalManager = (IntervalManager)eventMergerMap["IntervalManager"];

                // Don't make this a local lambda, it would make closure objects
                if (context.ScheduledFireTimeUtc != null)
                {
                    sheduledTask.UtcTimestamp = context.ScheduledFireTimeUtc.Value.UtcDateTime;

                    log.Info($"Invoking Tick ({sheduledTask.UtcTimestamp}).");
                    // Running the tick through Task.Run moves it onto the thread pool, and the job
                    // awaits it, so the finished message follows the tick.
                    await Task.Run(sheduledTask.Task).ConfigureAwait(false);
                }
                log.Info($"Finished to aggregate the data counter={counter}.");

            }
            catch (Exception ex)
            {
                // A failure is logged only when a scheduled time is known, and the exception is
                // never rethrown to the scheduler.
                if (context.ScheduledFireTimeUtc != null)
                {
                    log.Error($"Failed to aggregate the data. timeStamp={context.ScheduledFireTimeUtc.Value.UtcDateTime} Interval counter={counter}", ex);
                }
            }
        }
    }
}
