/*
 * Serves partial-folder statistics requests and turns per-site aggregation payloads back into
 * record data. Both GetPartial methods delegate to the stats creator J, then prepare the returned
 * record data for serialization before wrapping it in a CreatePartialFolderResponse. Q reads one
 * byte payload per site through the serializer W. It chooses compressed or uncompressed reading
 * from the site's entry in the format map. Only after every site has been read does it prepare the
 * records for use after deserialization.
 */
using System;
using System.Collections.Generic;
using ZalriVio.IndependentSites.Contracts;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.CustomFolderStats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Schema;
using Common.Logging;

namespace A
{
    internal partial class CZV : IGlobalAggregationService, IPartialFolderStatsProvider
    {
        private readonly GYV W;
        private readonly IGlobalFoldersAggregator Z;
        private readonly IGlobalLicenseAggregator I;
        private readonly IIndependentSitesClientManager N;
        private readonly IPartialFolderStatsCreator J;

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException naming the
        /// parameter.
        /// </summary>
        public CZV(GYV aggregationDataSerializer, IGlobalFoldersAggregator foldersAggregator, IGlobalLicenseAggregator licenseAggregator, IIndependentSitesClientManager independentSitesClientManager, IPartialFolderStatsCreator statsCreator)
        {
            this.W = aggregationDataSerializer ?? throw new ArgumentNullException("aggregationDataSerializer");
            this.Z = foldersAggregator ?? throw new ArgumentNullException("foldersAggregator");
            this.I = licenseAggregator ?? throw new ArgumentNullException("licenseAggregator");
            N = independentSitesClientManager ?? throw new ArgumentNullException("independentSitesClientManager");
            this.J = statsCreator ?? throw new ArgumentNullException("statsCreator");
        }

        static CZV()
        {
            // Sets the shared logger P once for the type, before any instance or static member is
            // used.
            P = LogManager.GetLogger("GlobalAggregationService");
        }

        public CreatePartialFolderResponse GetPartialFolderCounters(PrincipleContext user, string focus)
        {
            ZalriVioRecordData zalriVioRecordData = J.GetPartialFolderCounters(user, focus);
            // A null result from the creator is passed through as null Data instead of being
            // replaced.
            zalriVioRecordData?.PrepareUpdatesForSerializations();
            CreatePartialFolderResponse result = new CreatePartialFolderResponse();
            result.Data = zalriVioRecordData;
            return result;
        }

        public CreatePartialFolderResponse GetPartialFolderRecordData(QueryParams query)
        {
            ZalriVioRecordData zalriVioRecordData = J.GetPartialFolderRecordData(query);
            zalriVioRecordData?.PrepareUpdatesForSerializations();
            CreatePartialFolderResponse result = new CreatePartialFolderResponse();
            result.Data = zalriVioRecordData;
            return result;
        }

        /// <summary>
        /// Returns the creator's own cache object, so callers see the same instance J uses.
        /// </summary>
        public ILeafFoldersStatsCache GeLeafStatsCache()
        {
            return J.LeafStatsCache;
        }

        /// <summary>
        /// A null siteData returns null rather than an empty array; an empty dictionary returns an
        /// empty array.
        /// </summary>
        private CalnoRix.ZalriVio.Schema.ZalriVioRecordData[] Q(IDictionary<string, byte[]> siteData, IDictionary<string, DataFormat> dataFormats)
        {
            if (siteData == null)
            {
                return null;
            }

            List<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> list = new List<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>();
            foreach (KeyValuePair<string, byte[]> item in siteData)
            {
                string key = item.Key;
                byte[] value = item.Value;
                // When dataFormats is null or has no entry for the site, dataFormat keeps its
                // default value. The payload is read as compressed only when that value equals
                // DataFormat.Compressed.
                DataFormat dataFormat = default(DataFormat);
                if (dataFormats != null)
                {
                    dataFormats.TryGetValue(key, out dataFormat);
                }

                bool isCompressed = dataFormat == DataFormat.Compressed;
                CZV.P.Debug((object)string.Format("event_name=DeserializingSiteData site_id={0} format={1} is_compressed={2}", (object)key, (object)dataFormat, (object)isCompressed));
                try
                {
                    IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> collection = this.W.W(value, isCompressed);
                    list.AddRange(collection);
                }
                catch (Exception ex)
                {
                    string message = $"Failed to deserialize aggregation data for site {key} with format {dataFormat}";
                    P.Error((object)string.Format("event_name=DeserializationFailed site_id={0} format={1} error={2}", (object)key, (object)dataFormat, (object)ex.Message), ex);
                    // One unreadable site aborts the whole call: records already read from other
                    // sites are dropped. The original exception is kept as the inner exception.
                    throw new InvalidOperationException(message, ex);
                }
            }

            // Runs only after all sites have deserialized, so no record is prepared if any site
            // fails.
            foreach (CalnoRix.ZalriVio.Schema.ZalriVioRecordData item2 in list)
            {
                item2.PrepareUpdatesAfterDeserializations();
            }

            return list.ToArray();
        }
    }
}
