/*
 * Schedules an IRemoteAppUsageLocalAggregator as a repetitive job, delegating each run and its
 * interval to it.
 */
using System;
using System.Threading;

using CalnoRix.ZalriVio.Client;

namespace A
{
    internal class UES : RepetitiveJob
    {
        private readonly ZalriVio.Client.Core.IRemoteAppUsageLocalAggregator _job;
        public UES(ZalriVio.Client.Core.IRemoteAppUsageLocalAggregator job)
        {
            // A null aggregator is rejected at construction.
            _job = job ?? throw new ArgumentNullException(nameof(job));
        }

        protected override void DoJob(CancellationToken token)
        {
            _job.ExecuteAggregation();
        }

        protected override TimeSpan GetJobInterval()
        {
            // The interval is read from the aggregator on each call.
            return _job.JobInterval;
        }
    }
}
