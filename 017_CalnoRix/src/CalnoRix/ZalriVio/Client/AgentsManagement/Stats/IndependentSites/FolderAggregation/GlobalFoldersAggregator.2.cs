/*
 * Asks the independent-sites service to start folder aggregation for the current site, passing the
 * caller's correlation id and cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using ZalriVio.Client.Base;
using ZalriVio.IndependentSites.Client;
using ZalriVio.IndependentSites.Contracts.FolderAggregation;

using CalnoRix.ZalriVio.Client.Agents;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation
{
    public partial class GlobalFoldersAggregator : IGlobalFoldersAggregator, IGlobalAggregator, IDisposable
    {
        async Task InitiateAggregationAsync(Guid correlationId, CancellationToken cancellationToken)
        {
            var client = _independentSitesClientManager.GetIndependentSitesServiceClient();
                
            // The response is discarded, and exceptions from the call or from Guid.Parse propagate
            // to the caller; a CurrentSiteId that is not a valid GUID string makes Guid.Parse
            // throw.
            _ = await client.InitiateFolderAggregation (
                new InitiateFolderAggregationRequest() { SiteId = Guid.Parse (_independentSitesHelper.CurrentSiteId) },
                correlationId,
                cancellationToken);
        }
    }
}
