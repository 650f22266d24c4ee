/*
 * Asks the independent sites service to start folder aggregation for the current site. The
 * caller's correlation id and cancellation token are passed straight through, and no aggregation
 * data is sent with the request.
 */
using ZalriVio.IndependentSites.Contracts.FolderAggregation;
using ZalriVio.IndependentSites.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IdleApplications;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LogOffTimes;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.SessionState;
using CalnoRix.ZalriVio.SharedFunctionalities;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation
{
    public partial class GlobalFoldersAggregator : IGlobalFoldersAggregator, IGlobalAggregator, System.IDisposable
    {
        public async Task Aggregate(System.Guid correlationId, CancellationToken cancellationToken)
        {
            // Guid.Parse throws if the current site id is null or not in GUID form. That happens
            // before the service client is requested, so a bad site id never reaches the service.
            var initiateFolderAggregationRequest = new InitiateFolderAggregationRequest
            {
                SiteId = System.Guid.Parse(_independentSitesHelper.CurrentSiteId),
            };

            await _independentSitesClientManager.GetIndependentSitesServiceClient().InitiateFolderAggregation(initiateFolderAggregationRequest, correlationId, cancellationToken);
        }
    }
}
