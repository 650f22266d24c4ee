/*
 * Asks the independent sites service to start license aggregation for the current site. The
 * correlation id and cancellation token come from the caller and are forwarded unchanged, so the
 * caller decides how this request is traced. Nothing is logged or caught here, so any parse or
 * client exception reaches the caller.
 */
using System;
using ZalriVio.IndependentSites.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IdleApplications;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LogOffTimes;
using CalnoRix.ZalriVio.SharedFunctionalities;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.SessionState;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.ServiceModel;
using ZalriVio.IndependentSites.Contracts.LicenseAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.ResourceUtilization;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Processes;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IconAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.HistoricalData;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Endpoints;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation
{
    internal partial class GlobalLicenseAggregator : IGlobalLicenseAggregator, IGlobalAggregator
    {
        public async Task Aggregate(Guid correlationId, CancellationToken cancellationToken)
        {
            // Only the site id is sent. Guid.Parse throws a FormatException for a site id not in
            // GUID form, and it does so before the service client is even requested.
            var initiateLicenseAggregationRequest = new InitiateLicenseAggregationRequest
            {
                SiteId = Guid.Parse(_independentSitesHelper.CurrentSiteId),
            };

            // The client is requested from the manager on every call, and the awaited task
            // completes when the service call does.
            await _independentSitesClientManager.GetIndependentSitesServiceClient().InitiateLicenseAggregation(initiateLicenseAggregationRequest, correlationId, cancellationToken);
        }
    }
}
