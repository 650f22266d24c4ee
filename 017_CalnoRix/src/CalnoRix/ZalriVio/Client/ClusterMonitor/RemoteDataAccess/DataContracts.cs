/*
 * Declares the data shapes that the cluster monitor client exchanges with its remote data layer;
 * none of the classes has logic beyond a parameterless constructor and auto-properties. Three
 * classes carry both protobuf-net and data contract attributes, so the same object can be encoded
 * as protobuf by tag number or by a DataContract serializer by member name. The record and query
 * classes are set up for Newtonsoft JSON, and most of their members are left out of the output
 * when null. PageInfoDataContract has no serialization attributes at all.
 */
using Google.Protobuf;
using Newtonsoft.Json;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.CmWsEndpoint;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Unlike the other classes here it has no attributes, so its member names and handling come
    /// from the defaults of whichever serializer is used.
    /// </summary>
    public class PageInfoDataContract
    {
        public PageInfoDataContract() { }
        public string Node { get; set; }

        public string QueryCacheId { get; set; }

        public int Offset { get; set; }

        /// <summary>
        /// Both bounds are typed object, so any value fits and a serializer cannot learn the
        /// concrete type from the declaration.
        /// </summary>
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Tags 1 to 8 identify each member on the protobuf wire, so renumbering or reusing a tag
    /// breaks decoding of data written with the old numbers. DataMember sets no Name, so renaming a
    /// property changes its data contract name.
    /// </summary>
    [ProtoContract]
    [DataContractAttribute]
    public class ExecutionStats
    {
        public ExecutionStats() { }
        [ProtoMember(1)]
        [DataMember()]
        public double driverTime { get; set; }
        [ProtoMember(2)]
        [DataMember()]
        public double channels { get; set; }
        [ProtoMember(3)]
        [DataMember()]
        public double searchIni { get; set; }
        [ProtoMember(4)]
        [DataMember()]
        public double searchIniNodeAvg { get; set; }
        [ProtoMember(5)]
        [DataMember()]
        public double searchIniNodeMax { get; set; }
        [ProtoMember(6)]
        [DataMember()]
        public double seek { get; set; }
        [ProtoMember(7)]
        [DataMember()]
        public double collect { get; set; }
        [ProtoMember(8)]
        [DataMember()]
        public int nodes { get; set; }
    }

    [ProtoContract]
    [DataContractAttribute]
    public class PartialDataWarning
    {
        public PartialDataWarning() { }
        [ProtoMember(1)]
        [DataMember()]
        public int totalNodes { get; set; }
        [ProtoMember(2)]
        [DataMember()]
        public int includedNodes { get; set; }
        [ProtoMember(3)]
        [DataMember()]
        public int threshold { get; set; }
        [ProtoMember(4)]
        [DataMember()]
        public int timeout { get; set; }
        /// <summary>
        /// Encoded as a repeated string field under tag 5.
        /// </summary>
        [ProtoMember(5)]
        [DataMember()]
        public string[] missingNodes { get; set; }
    }

    /// <summary>
    /// Uses the same dual protobuf and data contract encoding as ExecutionStats, with tags 1 and 2.
    /// </summary>
    [ProtoContract]
    [DataContractAttribute]
    public class CachedDataInfo
    {
        public CachedDataInfo() { }
        [ProtoMember(1)]
        [DataMember()]
        public string[] cachedNodes { get; set; }
        [ProtoMember(2)]
        [DataMember()]
        public int maxAgeInSeconds { get; set; }
    }

    /// <summary>
    ///     [JSON contract]
    ///         NOTE: serialized data should conform CM.WS.Endpoints.DataTypes.RecordData
    /// </summary>
    public class RecordData
    {
        public RecordData() { }

        /// <summary>
        /// Ignore drops key when it is null, so a receiver sees the member absent rather than null.
        /// The same holds for fields.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string key { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public PropertyData[] fields { get; set; }
        /// <summary>
        /// An int can't be null, so Ignore never applies here and an unset level is written as 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int severityLevel { get; set; }
    }

    /// <summary>
    ///     [JSON contract]
    ///         NOTE: serialized data should conform CM.WS.Endpoints.DataTypes.PropertyData
    /// </summary>
    public class PropertyData
    {
        public PropertyData() { }

        /// <summary>
        /// Typed object, so Newtonsoft writes whatever runtime value it holds, and it is left out
        /// only when it is null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object value { get; set; }
        /// <summary>
        /// A long is never null, so a missing timestamp still goes out as 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long timestamp { get; set; }
    }

    /// <summary>
    ///     [JSON contract]
    ///         NOTE: serialized data should conform CM.WS.Endpoints.DataTypes.QueryDataToken
    /// </summary>
    public class QueryDataToken
    {
        /// <summary>
        /// There are no JsonProperty settings, so by default Newtonsoft writes NodeId and
        /// DataFilePath even when null, keeping their PascalCase names.
        /// </summary>
        public QueryDataToken() { }

        /// <summary>
        /// NodeId might be 'null' if it's local query
        /// </summary>
        public string NodeId { get; set; }

        /// <summary>
        ///     data file path for queries on the same machine
        /// </summary>
        public string DataFilePath { get; set; }
    }

    /// <summary>
    ///     [JSON contract]
    ///         NOTE: serialized data should conform CM.WS.Endpoints.DataTypes.Query_Match
    /// </summary>
    public class QueryMatch
    {
        public QueryMatch() { }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string field { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string term { get; set; }
        /// <summary>
        /// A bool, so it is emitted as false when unset, while field and term disappear when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool regex { get; set; }
    }

    /// <summary>
    ///     [JSON contract]
    ///         NOTE: serialized data should conform CM.WS.Endpoints.DataTypes.Query_Sort
    /// </summary>
    public class Sort
    {
        /// <summary>
        /// Both members are strings, so Ignore omits either one that is left null.
        /// </summary>
        public Sort() { }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string field { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string dir { get; set; }
    }

    /// <summary>
    ///     [JSON contract]
    ///         NOTE: serialized data should conform CM.WS.Endpoints.DataTypes.Query_Page
    /// </summary>
    public class Page
    {
        public Page() { }

        /// <summary>
        /// offset, size and takeAll are value types, so all three always appear in the JSON, even
        /// at 0 or false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int offset { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int size { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool takeAll { get; set; }
    }
}
