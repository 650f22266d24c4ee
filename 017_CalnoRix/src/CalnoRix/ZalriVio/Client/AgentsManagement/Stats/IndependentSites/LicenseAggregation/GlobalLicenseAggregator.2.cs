/*
 * Asks the independent-sites service to start license aggregation for the current site, using the
 * caller's correlation id and cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using ZalriVio.Client.Base;
using ZalriVio.IndependentSites.Client;
using ZalriVio.IndependentSites.Contracts.LicenseAggregation;

using CalnoRix.ZalriVio.Client.Agents;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation
{
    internal partial class GlobalLicenseAggregator : IGlobalLicenseAggregator, IGlobalAggregator
    {
        public Task InitiateAggregation(Guid correlationId, CancellationToken token)
        {
            // Returns the task directly, so exceptions surface when the caller awaits it.
            return InitiateAggregationAsync(correlationId, token);
        }

        async Task InitiateAggregationAsync(Guid correlationId, CancellationToken cancellationToken)
        {
            var client = _independentSitesClientManager.GetIndependentSitesServiceClient();
                
            // The service response is discarded; a CurrentSiteId that Guid.Parse cannot read
            // throws before any request is sent.
            _ = await client.InitiateLicenseAggregation (
                new InitiateLicenseAggregationRequest() { SiteId = Guid.Parse (_independentSitesHelper.CurrentSiteId) },
                correlationId,
                cancellationToken);
        }
    }
}
