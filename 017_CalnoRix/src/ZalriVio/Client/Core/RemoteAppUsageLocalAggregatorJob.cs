/*
 * Runs the injected IRemoteAppUsageLocalAggregator as a repeating job: each cycle calls
 * ExecuteAggregation, and the wait between cycles is the aggregator's JobInterval, read whenever
 * GetJobInterval is called.
 */
using System;
using System.Threading;

namespace ZalriVio.Client.Core
{
    internal class RemoteAppUsageLocalAggregatorJob : CalnoRix.ZalriVio.Client.RepetitiveJob
    {
        private readonly IRemoteAppUsageLocalAggregator _aggregator;

        public RemoteAppUsageLocalAggregatorJob(IRemoteAppUsageLocalAggregator job)
        {
            _aggregator = job ?? throw new ArgumentNullException(nameof(job));
        }

        protected override void DoJob(CancellationToken token)
        {
            _aggregator.ExecuteAggregation();
        }

        protected override TimeSpan GetJobInterval()
        {
            return _aggregator.JobInterval;
        }
    }
}
