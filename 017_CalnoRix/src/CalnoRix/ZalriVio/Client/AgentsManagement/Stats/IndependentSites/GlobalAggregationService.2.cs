/*
 * Fetches the license aggregation dataset for a session's DatasetId from the independent-sites
 * service. The dataset passes through FixDataKeys together with its DatasetFormats, and the result
 * goes to the global license aggregation service. Failures are logged, never thrown, so the caller
 * always completes normally.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.IndependentSites.Client;
using ZalriVio.IndependentSites.Contracts.LicenseAggregation;
using CalnoRix.ZalriVio.Client.Agents;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites
{
    internal partial class GlobalAggregationService
    {
        async Task AggregateLicensesAsync(GlobalAggregationSession session, Guid correlationId)
        {
            IIndependentSitesClient client = _serviceClientProvider.GetIndependentSitesServiceClient();

            try
            {
                _logger.Debug($"event_name=GettingLicenseAggregationDataset correlation_id={correlationId} dataset_id={session.DatasetId}");

                var resp = await client.GetLicenseAggregationDataset (
                    session.DatasetId,
                    correlationId);

                // A null Dataset is logged as a count of 0 instead of throwing.
                _logger.Debug($"event_name=GotLicenseAggregationDataset correlation_id={correlationId} dataset_id={session.DatasetId} data_count={resp.Data.Dataset?.Count ?? 0}");
                var data = FixDataKeys(resp.Data.Dataset, resp.Data.DatasetFormats);
                _globalLicenseAggregationService.AggregateLicenseUsage (data, correlationId);
            }
            catch (BaseProtobufClientException e)
            {
                // This log line takes the correlation id from the exception rather than the local
                // one, so it shows whatever id the client recorded.
                _logger.Error($"event_name=GetLicenseAggregationDatasetFailed correlation_id={e.CorrelationId} status_code={e.StatusCode}", e);
            }
            catch (Exception e)
            {
                // Every other failure, including one inside FixDataKeys or the aggregation step,
                // is logged and swallowed.
                _logger.Error($"event_name=GlobalLicenseAggregationFailed correlation_id={correlationId}", e);
            }
        }
    }
}
