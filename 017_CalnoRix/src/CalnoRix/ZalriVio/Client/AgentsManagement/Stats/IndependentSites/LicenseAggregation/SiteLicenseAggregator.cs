/*
 * Serializes a license aggregation result and submits it as JSON to the independent sites service
 * under the current site id. The flow matches the folder submitter: build the request, obtain a
 * client, generate a correlation id, then log before and after the awaited call. A
 * BaseProtobufClientException is logged at error level with its status code and rethrown, so
 * failure handling stays with the caller.
 */
using log4net;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.IndependentSites.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IdleApplications;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LogOffTimes;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.SessionState;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.ResourceUtilization;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Processes;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IconAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.HistoricalData;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Endpoints;
using CalnoRix.ZalriVio.SharedFunctionalities;
using System.ServiceModel;
using ZalriVio.Client.Base;
using ZalriVio.IndependentSites.Contracts;
using ZalriVio.IndependentSites.Contracts.LicenseAggregation;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation
{
    /// <summary>
    /// Submits aggregated license data of the site to the independent sites service
    /// </summary>
    internal partial class SiteLicenseAggregator : ISiteLicenseAggregator, ISiteAggregator
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SiteLicenseAggregator));

        public async Task Submit(ISiteLicenseAggregationResult result, CancellationToken cancellationToken)
        {
            // Serialization and Guid.Parse run here, outside the try block, so their exceptions
            // reach the caller without the failure log entry.
            var submitLicenseAggregationDataRequest = new SubmitLicenseAggregationDataRequest
            {
                SiteId = Guid.Parse(m_applicationContext.CurrentSiteId),
                AggregationData = m_aggregationResultSerializer.Serialize(result),
                DataFormat = DataFormat.Json
            };

            var independentSitesServiceClient = m_sitesServiceProvider.GetIndependentSitesServiceClient();
            // A new id per submission ties together the Submitting, Submitted and Failed log
            // entries of this one call. The same id is also sent to the service with the request.
            var correlationId = Guid.NewGuid();

            try
            {
                Logger.Debug($"event_name=SubmittingLicenseAggregationData correlation_id={correlationId}");
                await independentSitesServiceClient.SubmitLicenseAggregationData(submitLicenseAggregationDataRequest, correlationId, cancellationToken);
                // This entry is written only after the service call completes without throwing.
                Logger.Debug($"event_name=SubmittedLicenseAggregationData correlation_id={correlationId}");
            }
            catch (BaseProtobufClientException ex)
            {
                Logger.Error($"event_name=SubmitLicenseAggregationDataFailed status_code={ex.StatusCode} correlation_id={correlationId}", ex);
                // Rethrowing keeps the original exception and its stack trace for the caller.
                throw;
            }
        }
    }
}
