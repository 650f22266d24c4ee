/*
 * Sends one batch of folder aggregation data for the current site to the independent-sites
 * service. The request holds the site id, the data converted by the serializer, and the
 * ZalrivioRecordDataWire format tag. Each call creates its own correlation id, which appears in
 * every log line so that debug and error entries for one submission can be matched.
 */
using log4net;
using System;
using System.Threading;
using System.Threading.Tasks;

using ZalriVio.Client.Base;
using ZalriVio.IndependentSites.Client;
using ZalriVio.IndependentSites.Contracts;
using ZalriVio.IndependentSites.Contracts.FolderAggregation;

using CalnoRix.ZalriVio.Client.Agents;
using static CalnoRix.ZalriVio.Client.AgentsManagement.Stats.Submitter.AggregatingDataBuilderBase;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation
{
    internal partial class IndependentSitesFolderAggregator : IFolderAggregationSubmitter, IAggregationDataSubmitter
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(IndependentSitesFolderAggregator));

        async Task SubmitAggregationDataAsync (FolderAggregationData aggregationData, CancellationToken cancellationToken)
        {
            // The request is built outside the try block, so a malformed CurrentSiteId or a
            // serializer failure propagates without the failure log below.
            var request = new SubmitFolderAggregationDataRequest
            {
                SiteId = Guid.Parse (_configurationManager.CurrentSiteId),
                AggregationData = _dataSerializer.ConvertForApi(aggregationData),
                DataFormat = DataFormat.ZalrivioRecordDataWire
            };

            var client = _serviceClientProvider.GetIndependentSitesServiceClient();
            // A fresh id is used on every call rather than one supplied by the caller.
            Guid independentSitesCorrelationId = Guid.NewGuid();
            try
            {
                _logger.Debug($"event_name=SubmittingFolderAggregationData correlation_id={independentSitesCorrelationId}");
                _ = await client.SubmitFolderAggregationData (
                    request,
                    independentSitesCorrelationId,
                    cancellationToken);

                _logger.Debug($"event_name=SubmittedFolderAggregationData correlation_id={independentSitesCorrelationId}");
            }
            catch (BaseProtobufClientException e)
            {
                _logger.Error($"event_name=SubmitFolderAggregationDataFailed status_code={e.StatusCode} correlation_id={independentSitesCorrelationId}", e);
                // Protobuf client failures are logged with their status code and rethrown, so
                // callers still see the error; other exception types propagate without being
                // logged here.
                throw;
            }
        }
    }
}
