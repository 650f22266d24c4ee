/*
 * Runs as a repetitive job that sends the collector's current aggregation data to the cloud
 * submitter when independent-site mode is on. It skips runs with no data or with data equal under
 * == to the last successful submission. Every exception is logged and swallowed, so one failed run
 * does not stop later runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using CalnoRix.ZalriVio.Client.RepetitiveJobProcessing;
using CalnoRix.ZalriVio.Client.Agents;
using CalnoRix.ZalriVio.Client.Configuration.Extensions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.RepetitiveJobs.AggregationJobs
{
    internal partial class AggregateDataForIndependentSitesJob : CalnoRix.ZalriVio.Client.RepetitiveJob
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(nameof(AggregateDataForIndependentSitesJob));

        async Task SubmitAggregationDataAsync(CancellationToken cancellationToken)
        {
            try
            {
                // With independent-site mode off, nothing is collected or sent.
                if (!_configurationManager.IsIndependentSiteMode)
                {
                    Log.VerboseFormat("event_name=SkippingSubmitOfAggregationDataDueToDisabledIndependentSiteMode");
                    return;
                }

                var data = _aggregateDataCollector.GetData();
                if (data == null)
                {
                    Log.Debug("event_name=SkippingSubmitOfAggregationDataDueToMissingData");
                    return;
                }

                // Identical data is not resent.
                if (data == LastSubmittedData)
                {
                    Log.Debug("event_name=SkippingSubmitOfAggregationDataDueToStaleData");
                    return;
                }

                await _cloudAgentSubmitter.SubmitAggregation (data, cancellationToken);
                // This is updated only after the submit succeeds, so data whose submit failed is
                // tried again on the next run.
                LastSubmittedData = data;
            }
            catch (Exception ex)
            {
                // This also catches OperationCanceledException, so cancellation ends the run
                // quietly with an error log.
                Log.Error("event_name=SubmitAggregationDataJobFailed", ex);
            }
        }
    }
}
