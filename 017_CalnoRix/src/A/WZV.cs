/*
 * Repetitive job that runs every five seconds and blocks each run on the asynchronous IH(token).
 * It holds the aggregation storage, the independent-sites helper and the submitter, each required
 * by the constructor. It also keeps the last submitted data, which is null until set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using log4net;

namespace A
{
    internal partial class WZV : CalnoRix.ZalriVio.Client.RepetitiveJob
    {
        private readonly MYV DC;
        private readonly CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites.IIndependentSitesHelper ZC;
        private readonly OYV EY;
        /// <summary>
        /// Backing field for LastSubmittedData; it stays null until a run assigns it.
        /// </summary>
        private IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> CY;

        public WZV(MYV aggregationDataStorage, CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites.IIndependentSitesHelper independentSitesHelper, OYV aggregationDataSubmitter)
        {
            DC = aggregationDataStorage ?? throw new ArgumentNullException("aggregationDataStorage");
            ZC = independentSitesHelper ?? throw new ArgumentNullException("independentSitesHelper");
            EY = aggregationDataSubmitter ?? throw new ArgumentNullException("aggregationDataSubmitter");
        }

        private static readonly ILog J = LogManager.GetLogger("SubmitAggregationDataJob");

        private IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> LastSubmittedData
        {
            get
            {
                return CY;
            }
            set
            {
                CY = value;
            }
        }

        protected override TimeSpan GetJobInterval()
        {
            // Fixed five-second interval; unlike the requester, it is not read from settings.
            return TimeSpan.FromSeconds(5.0);
        }

        protected override void DoJob(CancellationToken token)
        {
            // Blocks until IH completes; GetAwaiter().GetResult() rethrows the task's original
            // exception rather than an AggregateException.
            IH(token).GetAwaiter().GetResult();
        }
    }
}
