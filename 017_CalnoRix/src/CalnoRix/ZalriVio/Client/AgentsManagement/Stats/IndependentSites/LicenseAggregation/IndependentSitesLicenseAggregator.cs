/*
 * Sends one batch of license aggregation data for the current site to the independent-sites
 * service. The request carries the site id, the data converted by the serializer, and the
 * ZalrivioRecordDataWire format. A new correlation id is made for every submission and written
 * into the start, success and failure log lines, so the entries for one attempt can be matched.
 */
using log4net;
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.IndependentSites.Client;
using ZalriVio.IndependentSites.Contracts;
using ZalriVio.IndependentSites.Contracts.LicenseAggregation;
using CalnoRix.ZalriVio.Client.Agents;
using static CalnoRix.ZalriVio.Client.AgentsManagement.Stats.Submitter.AggregatingDataBuilderBase;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation
{
    internal partial class IndependentSitesLicenseAggregator : ILicenseAggregationSubmitter, IAggregationDataSubmitter
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(IndependentSitesLicenseAggregator));

        async Task SubmitAggregationDataAsync (LicenseAggregationData aggregationData, CancellationToken cancellationToken)
        {
            // Building the request sits outside the try, so a GUID parse or conversion error
            // escapes without the failure log.
            var request = new SubmitLicenseAggregationDataRequest()
            {
                SiteId = Guid.Parse (_configurationManager.CurrentSiteId),
                AggregationData = _dataSerializer.ConvertForApi(aggregationData),
                DataFormat = DataFormat.ZalrivioRecordDataWire
            };

            var client = _serviceClientProvider.GetIndependentSitesServiceClient();
            // The id is created here, not taken from the caller, so retries get distinct ids.
            Guid independentSitesCorrelationId = Guid.NewGuid();
            try
            {
                _logger.Debug($"event_name=SubmittingLicenseAggregationData correlation_id={independentSitesCorrelationId}");
                _ = await client.SubmitLicenseAggregationData (
                    request,
                    independentSitesCorrelationId,
                    cancellationToken);

                _logger.Debug($"event_name=SubmittedLicenseAggregationData correlation_id={independentSitesCorrelationId}");
            }
            catch (BaseProtobufClientException e)
            {
                _logger.Error($"event_name=SubmitLicenseAggregationDataFailed status_code={e.StatusCode} correlation_id={independentSitesCorrelationId}", e);
                // Rethrowing after the log lets the caller decide on retry; exception types other
                // than BaseProtobufClientException are not logged here.
                throw;
            }
        }
    }
}
