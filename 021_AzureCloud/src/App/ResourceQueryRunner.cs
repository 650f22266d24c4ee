/*
 * Loads Azure source items in parallel. LoadItemsBatch starts one QueryItemAsync per non-ignored
 * item and awaits them all, and QueryItemAsync times FetchItemAsync and logs the duration.
 * FetchItemAsync picks tenant-wide or subscription-scoped tokens from two balancers, depending on
 * whether the item has a subscription id, and then calls the fetcher. Per-item state lives on the
 * item itself: ClientId, throttling info read after the fetch, and two timestamps taken from the
 * shared ITimestamps end time.
 */
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;


namespace App
{
    /// <summary>
    /// Queries Azure source items concurrently.
    ///
    /// Main responsibilities:
    /// - Obtain access tokens (tenant vs subscription scope).
    /// - Fetch the source items through the resource fetcher.
    /// - Track remaining subscription reads and execution timestamps.
    /// </summary>
    internal sealed class ResourceQueryRunner : IItemBatchLoader
    {
        /// <summary>
        /// Supplies the fetch header and the client id whose remaining-read count is updated after
        /// a subscription-scoped fetch.
        /// </summary>
        private readonly IAccessTokenBalancer accessTokenBalancer;
        /// <summary>
        /// Used only for the tenant header; the client id it returns is discarded.
        /// </summary>
        private readonly IAccessTokenBalancer tenantAccessTokenBalancer;
        private readonly IAzureResourceFetcher resourceFetcher;
        private readonly ITimestamps timestamps;

        public ResourceQueryRunner(IAccessTokenBalancer accessTokenBalancer, IAccessTokenBalancer tenantAccessTokenBalancer,
    IAzureResourceFetcher resourceFetcher, ITimestamps timestamps)
        {
            this.accessTokenBalancer = accessTokenBalancer;
            this.tenantAccessTokenBalancer = tenantAccessTokenBalancer;
            this.resourceFetcher = resourceFetcher;
            this.timestamps = timestamps;
        }

        // Logging
        private static readonly ILog log = LogManager.GetLogger(typeof(ResourceQueryRunner));

        /// <summary>
        /// Queries all source items that are not ignored concurrently.
        ///
        /// Behaviour:
        /// - Continues processing remaining items even when individual requests fail.
        /// - Failed items are reported through the error handler.
        /// </summary>
        public async Task<IReadOnlyCollection<(AzureResponse azureResponse, List<IAzureSourceItem> failedToRetryItems)>> LoadItemsBatch(
    IReadOnlyCollection<IAzureSourceItem> sourceItems, Action<Exception, IAzureSourceItem> OnFailedItem, CancellationToken cancellationToken)
        {
            // Select is lazy, so the queries start when WhenAll enumerates them. Ignored items
            // produce no entry, so the result can be shorter than the input, and empty input
            // yields an empty array.
            var tasks = sourceItems.Where(s => !s.IsIgnored)
                                   .Select(s => QueryItemAsync(s, OnFailedItem, cancellationToken));
            // Exceptions from token lookup or fetching are caught per item, including
            // cancellation. A failed item therefore contributes (null, empty list) instead of
            // faulting the whole batch.
            return await Task.WhenAll(tasks);
        }

        private async Task<(AzureResponse azureResponse, List<IAzureSourceItem> failedToRetryItems)> QueryItemAsync(
    IAzureSourceItem sourceItem, Action<Exception, IAzureSourceItem> OnFailedItem, CancellationToken cancellationToken)
        {
            var elapsed = Stopwatch.StartNew();
            var result = await FetchItemAsync(sourceItem, OnFailedItem, cancellationToken);
            elapsed.Stop();
            log.Debug($"Query item {sourceItem.GetType().Name} took {elapsed.Elapsed}");

            return result;
        }

        private async Task<(AzureResponse azureResponse, List<IAzureSourceItem> failedToRetryItems)> FetchItemAsync(
    IAzureSourceItem sourceItem, Action<Exception, IAzureSourceItem> OnFailedItem, CancellationToken cancellationToken)
        {
            try
            {
                string clientId;
                AuthenticationHeaderValue authenticationHeader;
                if (string.IsNullOrWhiteSpace(sourceItem.SubscriptionId))
                {
                    (clientId, authenticationHeader) = await accessTokenBalancer.GetAccessToken(cancellationToken);
                }
                else
                {
                    (clientId, authenticationHeader) = await accessTokenBalancer.GetAccessToken(sourceItem.SubscriptionId, cancellationToken);
                }

                AuthenticationHeaderValue tenantAuthenticationHeader;
                if (string.IsNullOrWhiteSpace(sourceItem.SubscriptionId))
                {
                    // Item2 keeps only the header, so ClientId always reflects the first balancer.
                    tenantAuthenticationHeader = (await tenantAccessTokenBalancer.GetAccessToken(cancellationToken)).Item2;
                }
                else
                {
                    tenantAuthenticationHeader = (await tenantAccessTokenBalancer.GetAccessToken(sourceItem.SubscriptionId, cancellationToken)).Item2;
                }

                // Assigned before the fetch, so the item keeps this client id even if the fetch
                // throws.
                sourceItem.ClientId = clientId;
                var response = await resourceFetcher.FetchSourceItems(sourceItem, authenticationHeader, tenantAuthenticationHeader, cancellationToken);

                // Remaining reads are reported only when the item has a subscription id and its
                // throttling info, read after the fetch, contains this header. Otherwise the
                // balancer's count is left unchanged.
                if (!string.IsNullOrEmpty(sourceItem.SubscriptionId) &&
                    sourceItem.ThrottlingInfo?.ThrottlingItems != null &&
                    sourceItem.ThrottlingInfo.ThrottlingItems.TryGetValue("x-ms-ratelimit-remaining-subscription-reads", out ThrottlingItem throttlingItem))
                {
                    accessTokenBalancer.UpdateRemainingReads(clientId, sourceItem.SubscriptionId, throttlingItem.CurrentValue);
                }
                // Set only on success. Its value is the shared EndTime rather than the current
                // clock, so every item in a batch gets the same value while EndTime is unchanged.
                sourceItem.LastValidResultTimeStamp = timestamps.EndTime.DateTime;
                return response;
            }
            catch (Exception ex)
            {
                OnFailedItem.Invoke(ex, sourceItem);
            }
            finally
            {
                // Runs on success and failure alike, so the execution time advances even when
                // LastValidResultTimeStamp does not.
                sourceItem.LastExecutionTimeStamp = timestamps.EndTime.DateTime;
            }
            // Reached only after the catch block has reported the failure.
            return (null, new List<IAzureSourceItem>());
        }
    }
}
