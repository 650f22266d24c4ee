using ZalriVio.PulsarClient.Interfaces;
using ZalriVio.PulsarClient.Models;
using ZalriVio.PulsarClient.Models.ServiceContracts;
using CalnoRix.CUCatalog.Contracts;
using CalnoRix.CUCatalog.Contracts.DataContracts;
using CalnoRix.CUCatalog.Contracts.ServiceContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
namespace CalnoRix.ZalriVio.Client.CUCatalogService.Core
{
    public partial class CoreCuCatalogClientWrapper : ICuCatalogClient, IDisposable
    {
        #region Private Methods
        private async Task<List<CalnoRix.ZalriVio.ValvaRex.Contracts.PriceCatalogItem>> GetEc2PricingInternal(IInstanceConfig instanceConfig)
        {
            // A new id per request lets the start and success log lines for one call be matched.
            var correlationId = Guid.NewGuid();
            P.Debug($"Request {nameof(GetEc2Pricing)} request_state=start correlation_id={correlationId}");
            // CancellationToken.None means the call cannot be cancelled from here, and an
            // exception skips the success log line.
            var response = await W.GetEc2Pricing(I(instanceConfig), correlationId, CancellationToken.None);
            // The logged correlation id comes from the response, so it can differ from the one
            // generated above, and a null Data logs an empty count.
            P.Debug($"Request {nameof(GetEc2Pricing)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId} data_count={response.Data?.Count}");
            // The null-conditional operator short-circuits the whole chain, so a null Data returns
            // null rather than an empty list.
            return response.Data?.ToList()
                .FromServiceContract();
        }

        /// <summary>
        /// Same pattern as the EC2 helper, for region items.
        /// </summary>
        private async Task<List<CalnoRix.ZalriVio.ValvaRex.Contracts.RegionItem>> GetRegionsInternal(IInstanceConfig instanceConfig)
        {
            var correlationId = Guid.NewGuid();
            P.Debug($"Request {nameof(GetRegions)} request_state=start correlation_id={correlationId}");
            var response = await W.GetRegions(I(instanceConfig), correlationId, CancellationToken.None);
            P.Debug($"Request {nameof(GetRegions)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId} data_count={response.Data?.Count}");
            return response.Data?.ToList()
                .FromServiceContract();
        }

        /// <summary>
        /// Same pattern, for snapshot pricing items.
        /// </summary>
        private async Task<List<CalnoRix.ZalriVio.ValvaRex.Contracts.SnapshotItem>> GetSnapshotPricingInternal(IInstanceConfig instanceConfig)
        {
            var correlationId = Guid.NewGuid();
            P.Debug($"Request {nameof(GetSnapshotPricing)} request_state=start correlation_id={correlationId}");
            var response = await W.GetSnapshotPricing(I(instanceConfig), correlationId, CancellationToken.None);
            P.Debug($"Request {nameof(GetSnapshotPricing)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId} data_count={response.Data?.Count}");
            return response.Data?.ToList()
                .FromServiceContract();
        }

        /// <summary>
        /// Same pattern, for storage pricing items.
        /// </summary>
        private async Task<List<CalnoRix.ZalriVio.ValvaRex.Contracts.StorageItem>> GetStoragePricingInternal(IInstanceConfig instanceConfig)
        {
            var correlationId = Guid.NewGuid();
            P.Debug($"Request {nameof(GetStoragePricing)} request_state=start correlation_id={correlationId}");
            var response = await W.GetStoragePricing(I(instanceConfig), correlationId, CancellationToken.None);
            P.Debug($"Request {nameof(GetStoragePricing)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId} data_count={response.Data?.Count}");
            return response.Data?.ToList()
                .FromServiceContract();
        }

        /// <summary>
        /// Same pattern, for type mapping items, also returning null when the response has no data.
        /// </summary>
        private async Task<List<CalnoRix.ZalriVio.ValvaRex.Contracts.TypeMappingItem>> GetTypeMappingInternal(IInstanceConfig instanceConfig)
        {
            var correlationId = Guid.NewGuid();
            P.Debug($"Request {nameof(GetTypeMapping)} request_state=start correlation_id={correlationId}");
            var response = await W.GetTypeMapping(I(instanceConfig), correlationId, CancellationToken.None);
            P.Debug($"Request {nameof(GetTypeMapping)} request_state=success status_code={response.StatusCode} correlation_id={response.CorrelationId} data_count={response.Data?.Count}");
            return response.Data?.ToList()
                .FromServiceContract();
        }
        #endregion
    }
}
