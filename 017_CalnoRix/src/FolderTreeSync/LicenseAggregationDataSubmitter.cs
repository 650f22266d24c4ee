/*
 * Uploads aggregation records to the independent sites service as a license aggregation submission
 * for the current site. The records are serialized into the request, which is labelled with the
 * JSON data format. Each upload gets its own correlation id, which appears in the debug and error
 * log lines. The request is built before the try block, so errors from parsing the site id or
 * serializing escape without being logged here. Only protobuf client failures are logged with
 * their status code, and they are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
    internal class LicenseAggregationDataSubmitter : AgentStatsProvider, IRecordUploader
    {
        private static readonly ILog Log = LogManager.GetLogger("LicenseAggregationDataSubmitter");

        private readonly IIndependentSitesHelper _independentSitesHelper;
        private readonly IRecordDataSerializer _aggregationDataSerializer;
        private readonly IIndependentSitesClientManager _independentSitesClientManager;

        public LicenseAggregationDataSubmitter(
            IIndependentSitesHelper independentSitesHelper,
            IRecordDataSerializer aggregationDataSerializer,
            IIndependentSitesClientManager independentSitesClientManager)
        {
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _aggregationDataSerializer = aggregationDataSerializer ?? throw new ArgumentNullException(nameof(aggregationDataSerializer));
            _independentSitesClientManager = independentSitesClientManager ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
        }

        public async Task UploadRecordsAsync(IReadOnlyCollection<ZalriVioRecordData> aggregationRecords, CancellationToken cancellationToken)
        {
            var submitLicenseAggregationDataRequest = new ZalriVio.IndependentSites.Contracts.LicenseAggregation.SubmitLicenseAggregationDataRequest
            {
                SiteId = Guid.Parse(_independentSitesHelper.CurrentSiteId),
                AggregationData = _aggregationDataSerializer.Serialize(aggregationRecords),
                DataFormat = ZalriVio.IndependentSites.Contracts.DataFormat.Json
            };

            // The client is fetched anew on each upload.
            var client = _independentSitesClientManager.GetIndependentSitesServiceClient();
            // A fresh id per upload, unrelated to any id a caller may hold, so log lines for one
            // submission can be matched to each other.
            var correlationId = Guid.NewGuid();

            try
            {
                Log.Debug($"event_name=SubmittingLicenseAggregationData correlation_id={correlationId}");

                await client.SubmitLicenseAggregationData(submitLicenseAggregationDataRequest, correlationId, cancellationToken);

                Log.Debug($"event_name=SubmittedLicenseAggregationData correlation_id={correlationId}");
            }
            catch (ZalriVio.Client.Base.BaseProtobufClientException pe)
            {
                // Only this client exception type is logged here; others, such as a cancellation,
                // leave the method unlogged, and the bare throw keeps the original stack trace.
                Log.Error($"event_name=SubmitLicenseAggregationDataFailed status_code={pe.StatusCode} correlation_id={correlationId}", pe);
                throw;
            }
        }
    }
}
