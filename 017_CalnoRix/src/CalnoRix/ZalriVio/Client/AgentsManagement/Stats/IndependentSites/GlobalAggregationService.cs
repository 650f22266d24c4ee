/*
 * Fetches the folder aggregation dataset for a session's DatasetId and passes it through
 * FixDataKeys with its DatasetFormats. The result goes to the performance KPI aggregator. Any
 * exception is logged and swallowed, so a failed fetch or aggregation does not fault the returned
 * task.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.IndependentSites.Client;
using ZalriVio.IndependentSites.Contracts.FolderAggregation;
using CalnoRix.ZalriVio.Client.Agents;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites
{
    internal partial class GlobalAggregationService : IGlobalAggregationService, IPartialFolderStatsProvider
    {
        async Task AggregateFoldersAsync(GlobalAggregationSession session, Guid correlationId)
        {
            IIndependentSitesClient client = _serviceClientProvider.GetIndependentSitesServiceClient();

            try
            {
                _logger.Debug($"event_name=GettingFolderAggregationDataset correlation_id={correlationId} dataset_id={session.DatasetId}");

                var resp = await client.GetFolderAggregationDataset (
                    session.DatasetId,
                    correlationId);

                // The null-conditional count logs 0 when Dataset is null; FixDataKeys still
                // receives the null value.
                _logger.Debug($"event_name=GotFolderAggregationDataset correlation_id={correlationId} dataset_id={session.DatasetId} data_count={resp.Data.Dataset?.Count ?? 0}");
                var data = FixDataKeys(resp.Data.Dataset, resp.Data.DatasetFormats);
                _globalPerformanceKpisAggregator.AggregateFolders (data, correlationId);
            }
            catch (BaseProtobufClientException e)
            {
                // Client exceptions are logged with the exception's own correlation id and status
                // code, which may differ from the id passed in.
                _logger.Error($"event_name=GetFolderAggregationDatasetFailed correlation_id={e.CorrelationId} status_code={e.StatusCode}", e);
            }
            catch (Exception e)
            {
                // The catch-all also covers failures inside AggregateFolders.
                _logger.Error($"event_name=GlobalFolderAggregationFailed correlation_id={correlationId}", e);
            }
        }
    }
}
