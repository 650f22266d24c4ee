/*
 * Plain option classes that are turned into JSON with Newtonsoft.Json. QueryJsonOptions is the
 * root object, and it nests CounterQueryOptions, DataLossOptions and ContinualQueryJsonOptions as
 * sub-objects. ContinualQueryRequest pairs a partition id with a query token through
 * IContinualQueryPartitionInfoRequest, and QueryExportOptions carries a file name and format. None
 * of the classes holds shared state or needs calls in any order;
 * ContinualQueryJsonOptions.ToString is the only method.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows.Forms;
using ClusterGateway.Model;
using log4net;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Browser;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Browser.Itemizers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataMapping;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataMapping.CPResultsRemoteEntities.UI;
using Console = System.Console;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Nothing here sets a PropertyName, so under default serializer settings each key is the
    /// member name exactly as written. That gives mixed casing on the wire, such as partition next
    /// to IncludeDataEmptyReason.
    /// </summary>
    public class QueryJsonOptions
    {
        /// <summary>
        /// NullValueHandling.Ignore only matters for members that can hold null. An int or bool can
        /// never be null, so 0 or false is still written. A null nodeId, datePattern, siteId,
        /// drillDownOrigin or nested options object is left out of the JSON.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int partition { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string nodeId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool mapNodes { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isCompressed { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool showNodeId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool queryAllNodes { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string datePattern { get; set; }

        /// <summary>
        /// If this is left null, the whole counters object is dropped from the output, not written
        /// as null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public CounterQueryOptions counters { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool translateEnums { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool bypassCache { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string drillDownOrigin { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DataLossOptions dataLoss { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool IncludeDataEmptyReason { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool profiling { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string siteId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool useClusterGateway { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SubDriverMode SubDriverMode { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isIndependentSiteMode { get; set; }

        /// <summary>
        /// A nested object that is serialized along with the rest; when it is null the key is
        /// omitted.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ContinualQueryJsonOptions continualQueryOptions { get; set; }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool usePartialFolderData { get; set; }
    }

    /// <summary>
    /// The initializers below apply to every new instance, so an object built with new and no
    /// further setup serializes with 3000, 30000, 120, 30, true and 120 rather than zeros.
    /// </summary>
    public class ContinualQueryJsonOptions
    {
        /// <summary>
        /// This is the only reference-typed member here, so it is the only one the Ignore setting
        /// can drop; a null collection produces no continualQueryTokens key.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyCollection<string> continualQueryTokens { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int firstResultDelay { get; set; } = 3000;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int collectInterval { get; set; } = 30000;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int ttlSeconds { get; set; } = 120;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int retrySeconds { get; set; } = 30;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool forceQuery { get; set; } = true;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ContinualQueryAction action { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int maxCacheAgeInSeconds { get; set; } = 120;

        /// <summary>
        /// Produces the JSON of this instance. With only the defaults set this includes
        /// firstResultDelay 3000 and ttlSeconds 120, and it has no continualQueryTokens key.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// These properties have no JsonProperty attributes, so a null PartitionID or QueryToken would
    /// be written as null under default settings.
    /// </summary>
    public class ContinualQueryRequest : IContinualQueryPartitionInfoRequest
    {
        public string PartitionID { get; set; }
        public string QueryToken { get; set; }
    }

    /// <summary>
    /// Both members are strings, so either one is left out of the JSON when it is null.
    /// </summary>
    public class QueryExportOptions
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string FileName { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string FileFormat { get; set; }
    }

    /// <summary>
    /// Every member is a bool, so the Ignore setting never removes one; each flag is always sent,
    /// as false when it is not set.
    /// </summary>
    public class CounterQueryOptions
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool includeStress { get; set; } 
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool allSamples { get; set; } 
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool includeAgg { get; set; } 
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool includeTag { get; set; } 
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool includeTimestamp { get; set; } 
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool aggStats { get; set; } 
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool FlatAgg { get; set; } 
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool returnOnlyValue { get; set; }
    }

    /// <summary>
    /// Both values are ints and are always written, as 0 when they are not set.
    /// </summary>
    public class DataLossOptions
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int threshold { get; set; } 
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int timeout { get; set; } 
    }
}
