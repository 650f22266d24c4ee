/*
 * Runs as a single shared WCF service instance that receives aggregation commands carrying a
 * dataset ID and answers partial folder statistics queries. For a folder or license command it
 * asks the independent-sites client for the dataset, decodes each site's byte payload into records
 * with DeserializeFolderData, and passes the combined array to the matching aggregator. Statistics
 * queries go to the stats creator, and each non-null result is prepared for serialization before
 * it is wrapped in a response. The service keeps no mutable state of its own. Concurrent calls
 * share only the five collaborators injected into the constructor.
 */
using Common.Logging;
using ZalriVio.Client.Base;
using ZalriVio.IndependentSites.Client;
using ZalriVio.IndependentSites.Contracts;
using ZalriVio.IndependentSites.Contracts.FolderAggregation;
using ZalriVio.IndependentSites.Contracts.LicenseAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.CustomFolderStats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace FolderTreeSync
{
    /// <summary>
    /// Implementation of the Global Aggregation Service that bridges WCF (commands)
    /// and Protobuf (data retrieval).
    /// </summary>
    [ServiceBehavior(
        ConcurrencyMode = ConcurrencyMode.Multiple,
        InstanceContextMode = InstanceContextMode.Single,
        UseSynchronizationContext = false)]
    internal class GlobalAggregationService : IGlobalAggregationService, IPartialFolderStatsProvider
    {
        /// <summary>
        /// Log events are written as key=value pairs so that entries from one command can be
        /// matched by correlation_id.
        /// </summary>
        private static readonly ILog s_logger = LogManager.GetLogger(nameof(GlobalAggregationService));

        /// <summary>
        /// Each collaborator is assigned once in the constructor and only read afterwards, so
        /// concurrent calls allowed by ConcurrencyMode.Multiple use the same instances.
        /// </summary>
        private readonly IRecordDataSerializer _aggregationDataSerializer;
        private readonly IGlobalFoldersAggregator _foldersAggregator;
        private readonly IGlobalLicenseAggregator _licenseAggregator;
        private readonly IIndependentSitesClientManager _independentSitesClientManager;
        private readonly IPartialFolderStatsCreator _statsCreator;

        public GlobalAggregationService(
            IRecordDataSerializer aggregationDataSerializer,
            IGlobalFoldersAggregator foldersAggregator,
            IGlobalLicenseAggregator licenseAggregator,
            IIndependentSitesClientManager independentSitesClientManager,
            IPartialFolderStatsCreator statsCreator)
        {
            // Null arguments are rejected here, so the methods below use the fields without null
            // checks.
            _aggregationDataSerializer = aggregationDataSerializer ?? throw new ArgumentNullException(nameof(aggregationDataSerializer));
            _foldersAggregator = foldersAggregator ?? throw new ArgumentNullException(nameof(foldersAggregator));
            _licenseAggregator = licenseAggregator ?? throw new ArgumentNullException(nameof(licenseAggregator));
            _independentSitesClientManager = independentSitesClientManager ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
            _statsCreator = statsCreator ?? throw new ArgumentNullException(nameof(statsCreator));
        }

        #region IGlobalAggregationService Implementation

        /// <summary>
        /// Aggregates folders received from an aggregation dataset
        /// </summary>
        /// <param name="request">The aggregation request containing dataset ID</param>
        /// <param name="correlationId">The correlation ID from the command</param>
        public async void AggregateFolders(AggregateFoldersRequest request, Guid correlationId)
        {
            // Because the method is async void, the caller regains control at the first await and
            // cannot observe any failure. Every exception ends in one of the catch blocks below as
            // a log entry.
            try
            {
                var client = _independentSitesClientManager.GetIndependentSitesServiceClient();

                s_logger.Debug($"event_name=GettingFolderAggregationDataset correlation_id={correlationId} dataset_id={request.DatasetId}");

                // ConfigureAwait(false) lets the rest of the method resume on any thread, which
                // matches UseSynchronizationContext = false on the service.
                var response = await client.GetFolderAggregationDataset(request.DatasetId, correlationId).ConfigureAwait(false);

                // Dataset can be null, in which case 0 is logged as the count.
                // DeserializeFolderData then returns null, and that null is what the aggregator
                // receives.
                s_logger.Debug($"event_name=GotFolderAggregationDataset correlation_id={correlationId} dataset_id={request.DatasetId} data_count={response.Data.Dataset?.Count ?? 0}");

                // Deserialize the data to ZalriVioRecordData[]
                var folderData = DeserializeFolderData(response.Data.Dataset, response.Data.DatasetFormats);

                // Call the aggregator to process the folder data
                _foldersAggregator.AggregateFolders(folderData, correlationId);
            }
            catch (BaseProtobufClientException ex)
            {
                // This branch logs the correlation ID and status code carried by the client
                // exception rather than the method argument.
                s_logger.Error($"event_name=GetFolderAggregationDatasetFailed correlation_id={ex.CorrelationId} status_code={ex.StatusCode}", ex);
            }
            catch (Exception ex)
            {
                // Any other failure lands here, including the InvalidOperationException from
                // DeserializeFolderData. One undecodable site therefore stops the whole
                // aggregation, and the aggregator is never called.
                s_logger.Error($"event_name=GlobalFolderAggregationFailed correlation_id={correlationId}", ex);
            }
        }

        /// <summary>
        /// Aggregates license usage received from an aggregation dataset
        /// </summary>
        /// <param name="request">The aggregation request containing dataset ID</param>
        /// <param name="correlationId">The correlation ID from the command</param>
        public async void AggregateLicenseUsage(AggregateLicenseUsageRequest request, Guid correlationId)
        {
            try
            {
                // Follows the same fetch, decode and hand-off path as AggregateFolders. License
                // datasets are decoded by the same DeserializeFolderData helper.
                var client = _independentSitesClientManager.GetIndependentSitesServiceClient();

                s_logger.Debug($"event_name=GettingLicenseAggregationDataset correlation_id={correlationId} dataset_id={request.DatasetId}");

                var response = await client.GetLicenseAggregationDataset(request.DatasetId, correlationId).ConfigureAwait(false);

                s_logger.Debug($"event_name=GotLicenseAggregationDataset correlation_id={correlationId} dataset_id={request.DatasetId} data_count={response.Data.Dataset?.Count ?? 0}");

                // Deserialize the data to ZalriVioRecordData[]
                var zalriVioRecordData = DeserializeFolderData(response.Data.Dataset, response.Data.DatasetFormats);

                // Call the aggregator to process the license data
                _licenseAggregator.AggregateLicenseUsage(zalriVioRecordData, correlationId);
            }
            catch (BaseProtobufClientException ex)
            {
                // Mirrors the folder handler: a client exception logs its own correlation ID and
                // status code.
                s_logger.Error($"event_name=GetLicenseAggregationDatasetFailed correlation_id={ex.CorrelationId} status_code={ex.StatusCode}", ex);
            }
            catch (Exception ex)
            {
                // A deserialization failure on any site ends here, so the license aggregator
                // receives no records for this dataset.
                s_logger.Error($"event_name=GlobalLicenseAggregationFailed correlation_id={correlationId}", ex);
            }
        }

        #endregion

        #region IPartialFolderStatsProvider Implementation

        /// <summary>
        /// Creates partial folder statistics for an entity (WCF method)
        /// </summary>
        public CreatePartialFolderResponse GetPartialFolderCounters(PrincipleContext user, string focus)
        {
            // The creator may return null, so preparation is skipped with the null-conditional
            // call. The response is then sent with null Data.
            var result = _statsCreator.GetPartialFolderCounters(user, focus);
            result?.PrepareUpdatesForSerializations();
            return new CreatePartialFolderResponse { Data = result };
        }

        /// <summary>
        /// Retrieves real-time folder data based on the query parameters.
        /// </summary>
        public CreatePartialFolderResponse GetPartialFolderRecordData(QueryParams query)
        {
            // Same pattern as GetPartialFolderCounters: the result is prepared only when non-null
            // and is always wrapped in a new response.
            var result = _statsCreator.GetPartialFolderRecordData(query);
            result?.PrepareUpdatesForSerializations();
            return new CreatePartialFolderResponse { Data = result };
        }

        /// <summary>
        /// Retrieves the leaf folder stats cache instance created by IPartialFolderStatsCreator.
        /// </summary>
        public ILeafFoldersStatsCache GeLeafStatsCache()
        {
            // Returns the creator's own cache object rather than a copy, so callers share it with
            // the creator.
            return _statsCreator.LeafStatsCache;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Deserializes folder data from aggregation dataset.
        /// </summary>
        private ZalriVioRecordData[] DeserializeFolderData(
            IDictionary<string, byte[]> datasetResponse,
            IDictionary<string, DataFormat> datasetFormats)
        {
            // A null dataset gives null, while an empty dictionary gives an empty array.
            if (datasetResponse == null)
            {
                return null;
            }

            var allRecords = new List<ZalriVioRecordData>();

            // Collect all records from all sites
            foreach (var keyValuePair in datasetResponse)
            {
                var siteId = keyValuePair.Key;
                var siteData = keyValuePair.Value;
                // A site missing from datasetFormats, or a null datasetFormats, is read as plain
                // protobuf. For example, if site A has no entry, it is decoded uncompressed.
                DataFormat dataFormat = DataFormat.ProtobufSerializer; // Default fallback

                if (datasetFormats != null && datasetFormats.TryGetValue(siteId, out DataFormat format))
                {
                    dataFormat = format;
                }

                // Only ProtobufSerializerCompressed turns on decompression. Every other format
                // value, including the default fallback, is decoded as uncompressed.
                bool isDataCompressed = dataFormat == DataFormat.ProtobufSerializerCompressed;
                s_logger.Debug($"event_name=DeserializingSiteData site_id={siteId} format={dataFormat} is_compressed={isDataCompressed}");

                try
                {
                    var records = _aggregationDataSerializer.Deserialize(siteData, isDataCompressed);
                    // Records are appended in the dictionary's enumeration order, so one site's
                    // records stay together in the final array.
                    allRecords.AddRange(records);
                }
                catch (Exception ex)
                {
                    var errorMessage = $"Failed to deserialize aggregation data for site {siteId} with format {dataFormat}";
                    s_logger.Error($"event_name=DeserializationFailed site_id={siteId} format={dataFormat} error={ex.Message}", ex);
                    // The exception is wrapped with the site ID and format. Records already
                    // collected from earlier sites are discarded because nothing is returned.
                    throw new InvalidOperationException(errorMessage, ex);
                }
            }

            // Prepare updates after deserialization for all records
            foreach (var record in allRecords)
            {
                record.PrepareUpdatesAfterDeserializations();
            }

            // For example, two sites with 3 and 5 records produce an array of 8.
            return allRecords.ToArray();
        }

        #endregion
    }
}
