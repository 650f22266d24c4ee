/*
 * A Quartz job that, when its trigger has a scheduled fire time, runs a stats-reporting callback
 * from the job data map and then flushes the mapped IntervalManager at that UTC time; exceptions
 * are caught, never rethrown.
 */
using System;
using System.Threading.Tasks;
using log4net;
using Quartz;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class TimeStampedEventJob : IJob
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(RetrievingDataJob));

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                Log.Info($"Starting to aggregate the data counter={++_counter}.");

                var jobDataMap = context.JobDetail.JobDataMap;

                // Both entries must be stored under these keys; a missing or mistyped entry throws
                // into the catch below.
                var reportStreamingStats = (Action)jobDataMap["ReportStreamingStats"];

                var intervalManager = (IntervalManager) jobDataMap["IntervalManager"];

                if (context.ScheduledFireTimeUtc != null)
                {
                    var timeStamp = context.ScheduledFireTimeUtc.Value.UtcDateTime;

                    Log.Info($"Invoking Tick ({timeStamp}).");

                    // Reporting runs before the flush, on a thread-pool task.
                    await Task.Run(() => {  reportStreamingStats(); intervalManager.Flush(timeStamp); }).ConfigureAwait(false);
                }

                Log.Info($"Finished to aggregate the data counter={_counter}.");
            }
            catch (Exception exception)
            {
                if (context.ScheduledFireTimeUtc != null)
                    Log.Error($"Failed to aggregate the data. timeStamp={context.ScheduledFireTimeUtc.Value.UtcDateTime} Interval counter={_counter}",
                        exception);
            }
        }

        /// <summary>
        /// Static, so shared by every instance of this job.
        /// </summary>
        private static int _counter;
    }
}
