/*
 * Serializes a folder aggregation result and submits it to the independent sites service as JSON
 * for the current site. Each call creates its own correlation id, which lets the start, success
 * and failure log entries of one submission be matched. A protobuf client failure is logged with
 * its status code and then rethrown unchanged, so callers still see the error. Other exceptions
 * pass through without being logged here.
 */
using log4net;
using ZalriVio.IndependentSites.Contracts.FolderAggregation;
using ZalriVio.IndependentSites.Client;
using ZalriVio.IndependentSites.Contracts;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation.AggregationResults;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IdleApplications;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LogOffTimes;
using CalnoRix.ZalriVio.SharedFunctionalities;
using System;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.SessionState;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.ResourceUtilization;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Processes;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IconAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.HistoricalData;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Endpoints;
using ZalriVio.Client.Base;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation
{
    internal partial class SiteFolderAggregator : ISiteFolderAggregator, ISiteAggregator
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SiteFolderAggregator));

        public async Task Submit(IFolderAggregationDataResult result, CancellationToken cancellationToken)
        {
            // The request is built before the try block, and that includes serialization. A
            // malformed site id or a serializer failure therefore propagates without the failure
            // log entry.
            var submitFolderAggregationDataRequest = new SubmitFolderAggregationDataRequest
            {
                SiteId = Guid.Parse(m_applicationContext.CurrentSiteId),
                AggregationData = m_aggregationResultSerializer.Serialize(result),
                DataFormat = DataFormat.Json
            };

            var independentSitesServiceClient = m_sitesServiceProvider.GetIndependentSitesServiceClient();
            // Each submission gets a fresh correlation id rather than taking one from the caller,
            // unlike the global aggregators' Aggregate methods.
            var correlationId = Guid.NewGuid();

            try
            {
                Logger.Debug($"event_name=SubmittingFolderAggregationData correlation_id={correlationId}");
                await independentSitesServiceClient.SubmitFolderAggregationData(submitFolderAggregationDataRequest, correlationId, cancellationToken);
                Logger.Debug($"event_name=SubmittedFolderAggregationData correlation_id={correlationId}");
            }
            catch (BaseProtobufClientException ex)
            {
                Logger.Error($"event_name=SubmitFolderAggregationDataFailed status_code={ex.StatusCode} correlation_id={correlationId}", ex);
                // A bare throw rethrows the same exception with its original stack trace, so the
                // caller sees the client failure after it has been logged.
                throw;
            }
        }
    }
}
