/*
 * Repeating job that submits stored aggregation data on a fixed five-second interval through the
 * injected submitter. DoJob runs the asynchronous SubmitAggregationData synchronously and blocks
 * until it completes.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Threading;

namespace A
{
    internal partial class SubmitAggregationDataJob : RepetitiveJob
    {
        private static readonly ILog Log = LogManager.GetLogger("SubmitAggregationDataJob");
        
        private readonly IAggregationDataStorage _aggregationDataStorage;
        private readonly IIndependentSitesHelper _independentSitesHelper;
        private readonly IAggregationDataSubmitter _aggregationDataSubmitter;
        /// <summary>
        /// Not set in the constructor, so it starts out null.
        /// </summary>
        private IReadOnlyCollection<ZalriVioRecordData> LastSubmittedData { get; set; }

        public SubmitAggregationDataJob(
            IAggregationDataStorage aggregationDataStorage,
            IIndependentSitesHelper independentSitesHelper,
            IAggregationDataSubmitter aggregationDataSubmitter)
        {
            // All three dependencies are required, and a null argument fails construction.
            _aggregationDataStorage = aggregationDataStorage ?? throw new ArgumentNullException(nameof(aggregationDataStorage));
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _aggregationDataSubmitter = aggregationDataSubmitter ?? throw new ArgumentNullException(nameof(aggregationDataSubmitter));
        }

        protected override TimeSpan GetJobInterval()
        {
            // The five-second interval is fixed in code rather than read from configuration.
            return TimeSpan.FromSeconds(5);
        }

        protected override void DoJob(CancellationToken token)
        {
            // GetAwaiter().GetResult() blocks the job thread and rethrows the task's own exception
            // rather than an AggregateException.
            SubmitAggregationData(token).GetAwaiter().GetResult();
        }
    }
}
