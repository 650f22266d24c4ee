/*
 * Serves partial folder statistics and turns per-site serialized aggregation payloads back into
 * record data. Both folder-statistics calls hand their input to the injected stats creator, ready
 * the result for serialization and wrap it in a response. The leaf statistics cache comes straight
 * from the same creator. Deserialization walks a site-to-bytes map, picks each site's format from
 * a second map and decodes through the injected serializer. Only after every site has decoded does
 * it run the post-deserialization step on the combined list.
 */
using ZalriVio.IndependentSites.Contracts;
using Common.Logging;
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

namespace A
{
    /// <summary>
    /// Global aggregation service for Director instance
    /// Implements aggregation of data from all Auxiliary sites
    /// </summary>
    internal partial class GlobalAggregationService : IGlobalAggregationService, IPartialFolderStatsProvider
    {
        private readonly IAggregationDataSerializer _aggregationDataSerializer;
        private readonly IGlobalFoldersAggregator _foldersAggregator;
        private readonly IGlobalLicenseAggregator _licenseAggregator;
        private readonly IIndependentSitesClientManager _independentSitesClientManager;
        private readonly IPartialFolderStatsCreator _statsCreator;
        private static readonly ILog Log = Common.Logging.LogManager.GetLogger("GlobalAggregationService");

        public GlobalAggregationService(
            IAggregationDataSerializer aggregationDataSerializer,
            IGlobalFoldersAggregator foldersAggregator,
            IGlobalLicenseAggregator licenseAggregator,
            IIndependentSitesClientManager independentSitesClientManager,
            IPartialFolderStatsCreator statsCreator)
        {
            // Every dependency is required, so a null argument fails construction immediately
            // rather than at first use.
            _aggregationDataSerializer = aggregationDataSerializer ?? throw new ArgumentNullException(nameof(aggregationDataSerializer));
            _foldersAggregator = foldersAggregator ?? throw new ArgumentNullException(nameof(foldersAggregator));
            _licenseAggregator = licenseAggregator ?? throw new ArgumentNullException(nameof(licenseAggregator));
            _independentSitesClientManager = independentSitesClientManager ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
            _statsCreator = statsCreator ?? throw new ArgumentNullException(nameof(statsCreator));
        }

        /// <summary>
        /// Delegates to the stats creator and wraps the result. A null result is passed through as
        /// a response whose Data is null instead of throwing.
        /// </summary>
        public CreatePartialFolderResponse GetPartialFolderCounters(PrincipleContext user, string focus)
        {
            var data = _statsCreator.GetPartialFolderCounters(user, focus);
            // Readies pending updates for serialization before the data leaves in the response.
            // The null-conditional call skips this when the creator produced nothing.
            data?.PrepareUpdatesForSerializations();

            return new CreatePartialFolderResponse()
            {
                Data = data
            };
        }

        /// <summary>
        /// Follows the same path as GetPartialFolderCounters, but it is driven by a query instead
        /// of a user and focus.
        /// </summary>
        public CreatePartialFolderResponse GetPartialFolderRecordData(QueryParams query)
        {
            var data = _statsCreator.GetPartialFolderRecordData(query);
            data?.PrepareUpdatesForSerializations();

            return new CreatePartialFolderResponse()
            {
                Data = data
            };
        }

        /// <summary>
        /// Returns whatever the stats creator's LeafStatsCache property yields, with no wrapping
        /// here.
        /// </summary>
        public ILeafFoldersStatsCache GeLeafStatsCache()
        {
            return _statsCreator.LeafStatsCache;
        }

        /// <summary>
        /// Merges every site's payload into one array. A null input map returns null, while a map
        /// with no entries returns an empty array.
        /// </summary>
        private ZalriVioRecordData[] DeserializeAggregationData(
            IDictionary<string, byte[]> serializedItems,
            IDictionary<string, DataFormat> serializationFormats)
        {
            if (serializedItems == null)
            {
                return null;
            }

            var items = new List<ZalriVioRecordData>();

            foreach (var kvp in serializedItems)
            {
                var siteId = kvp.Key;
                var data = kvp.Value;

                // Determine format and compression
                var format = DataFormat.Json;
                // When the format map is null or has no entry for the site, the site falls back to
                // JSON.
                if (serializationFormats != null && serializationFormats.TryGetValue(siteId, out var foundFormat))
                {
                    format = foundFormat;
                }

                // Compression is inferred from the format alone. A Protobuf site's bytes are
                // decompressed before decoding, and a JSON site's bytes are passed on as they are.
                var isCompressed = format == DataFormat.Protobuf;
                
                Log.Debug($"event_name=DeserializingSiteData site_id={siteId} format={format} is_compressed={isCompressed}");

                try
                {
                    var siteData = _aggregationDataSerializer.Deserialize(data, isCompressed);
                    items.AddRange(siteData);
                }
                catch (Exception ex)
                {
                    var errorMsg = $"Failed to deserialize aggregation data for site {siteId} with format {format}";
                    Log.Error($"event_name=DeserializationFailed site_id={siteId} format={format} error={ex.Message}", ex);
                    // One bad site aborts the whole call. The failure is logged with site and
                    // format, then rethrown as InvalidOperationException with the original as
                    // inner exception. Items already decoded from earlier sites are discarded.
                    throw new InvalidOperationException(errorMsg, ex);
                }
            }
            
            // Perform post-deserialization preparation for all items
            foreach (var item in items)
            {
                // This runs only once all sites have decoded, so a failure above leaves no item
                // prepared.
                item.PrepareUpdatesAfterDeserializations();
            }
            
            return items.ToArray();
        }
    }
}
