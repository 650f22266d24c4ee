/*
 * Holds query helpers and the JSON contracts used by the cluster query client.
 * QueryResourceResolver searches a query's where tree for an equality test on an indexed or
 * primary-key field and turns it into a ResourceDescriptor. That descriptor names a single-record
 * lookup, an index lookup or a plain scan of the schema's records. The response and request
 * classes describe the serialized envelopes, and most optional members are left out of the JSON
 * when null. PublicKeyValidator keeps a thread-safe map from key id to RSA public parameters,
 * which it can read from two key encodings.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace FolderTreeSync
{
    internal class QueryResourceResolver
    {
        /// <summary>
        /// Recursively looks for one equality predicate that can serve as a lookup key. fd is
        /// non-null exactly when a predicate is returned, because every call first clears it and
        /// each nested call that finds nothing leaves it cleared.
        /// </summary>
        public static QueryPredicate FindIndexedPredicate(string schema, QueryBooleanParams queryParams, out ZalriVioFieldDescriptor fd)
        {
            fd = null;
            var predicate = queryParams as QueryPredicate;
            if (predicate != null)
            {
                // Only an exact "eq" with both a field and a value qualifies; other operators, or
                // a missing value, give no single key to look up.
                if (predicate.Field == null || predicate.Field.Value == null || predicate.Operator != "eq")
                {
                    return null;
                }

                var field = ZalriVioSchemaFactory.Schema[schema][predicate.Field.PropertyName];
                if (field.IsIndexed || field.IsPrimaryKey)
                {
                    fd = field;
                    return predicate;
                }
            }
            else
            {
                var logicalPredicate = queryParams as QueryLogicalParams;
                if (logicalPredicate != null)
                {
                    // Only conjunctions are searched: in an "and", any one indexed equality
                    // narrows every match, while under other operators no single term does.
                    if (logicalPredicate.LogicalOperator != "and")
                    {
                        return null;
                    }

                    // Items are tried in order and the first match wins, so with a = 1 and b = 2
                    // both indexed, a is chosen.
                    foreach (var item in logicalPredicate.Items)
                    {
                        var found = FindIndexedPredicate(schema, item, out fd);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Chooses how to fetch the rows. A null where or no usable predicate gives a scan of the
        /// schema's records, a primary-key match gives a records query for that one key, and any
        /// other indexed match gives a property-index query.
        /// </summary>
        public static ResourceDescriptor BuildResourceDescriptor(string schema, QueryBooleanParams where)
        {
            if (where != null)
            {
                ZalriVioFieldDescriptor field;
                var predicate = FindIndexedPredicate(schema, where, out field);
                if (predicate != null)
                {
                    var key = predicate.Field.Value;
                    if (field.IsPrimaryKey)
                    {
                        return new ResourceDescriptor(schema, key, RecordsDBQueryType.Records);
                    }
                    // For enum columns the raw value is converted to the column's enum type so the
                    // key compares as that enum; for example, an integer 2 becomes the member
                    // whose underlying value is 2.
                    if (field.ColumnType.IsEnum)
                    {
                        key = Enum.ToObject(field.ColumnType, key);
                    }
                    return new ResourceDescriptor(schema, RecordsDBQueryType.PropertyIndex)
                        {
                            IndexProperty = predicate.Field.PropertyName,
                            Key = key
                        };
                }
            }

            return new ResourceDescriptor(schema, RecordsDBQueryType.Records);
        }
    }
}

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Shared envelope of JSON query responses. Under default serializer settings, members without
    /// an Ignore attribute are written even when null, while the attributed ones are dropped when
    /// null.
    /// </summary>
    public class JsonResponseInfo
    {
        public bool Success { get; set; }

        public string Error { get; set; }

        public int ErrorCode { get; set; }

        public int Total { get; set; }

        public int Returned { get; set; }

        public ExecutionStats Stats { get; set; }

        public int CurrentTime { get; set; }

        public string RequestId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public PartialDataWarning PartialDataWarning { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public JsonProviders.PartialDataError PartialDataError { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public CachedDataInfo CachedResultsInfo { get; set; }
    }

    public class QueryJsonResponse : JsonResponseInfo
    {
        public RecordData[] Data { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string DataFilePath { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public JsonProviders.NodeIterators.ProfilingInfo[] ProfilingInfo { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public PageInfoDataContract[] Pages { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ClusterGateway.Model.IContinualQueryResult ContinualQueryResult { get; set; }
    }

    /// <summary>
    /// Stores RSA public parameters per key id in a concurrent dictionary, so lookups and additions
    /// can run from several threads.
    /// </summary>
    public class PublicKeyValidator : IPublicKeyValidator
    {
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, RSAParameters> _key;

        public PublicKeyValidator()
        {
            _key = new System.Collections.Concurrent.ConcurrentDictionary<string, RSAParameters>();
        }

        /// <summary>
        /// An unknown id returns a default RSAParameters with every field unset instead of failing;
        /// IsValid tells the two cases apart.
        /// </summary>
        public RSAParameters GetKey(string reqPublicKeyId)
        {
            RSAParameters foundKey;
            if (_key.TryGetValue(reqPublicKeyId, out foundKey))
            {
                return foundKey;
            }
            else
            {
                return new RSAParameters();
            }
        }

        /// <summary>
        /// The Base64 decode sits outside the try, so malformed text throws FormatException to the
        /// caller. The bytes are first read as an encoded public key through BouncyCastle. If that
        /// parse or the cast to an RSA key fails, they are read as a CryptoAPI key blob, and a
        /// failure there propagates. TryAdd returns false and keeps the stored key when the id
        /// already exists, so replacing a key needs ClearKeys first.
        /// </summary>
        public bool UpdateKey(string id, string publicKey)
        {
            byte[] data = Convert.FromBase64String(publicKey);
            try
            {
                RSAParameters param1 = Org.BouncyCastle.Security.DotNetUtilities.ToRSAParameters((Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(data));
                return _key.TryAdd(id, param1);
            }
            catch
            {
                var key = new System.Security.Cryptography.RSACryptoServiceProvider();
                key.ImportCspBlob(data);
                // Passing false exports only the public modulus and exponent.
                var param2 = key.ExportParameters(false);
                return _key.TryAdd(id, param2);
            }
        }

        public void ClearKeys()
        {
            _key.Clear();
        }

        /// <summary>
        /// Checks whether the argument is a stored key id.
        /// </summary>
        public bool IsValid(string requestPublicKey)
        {
            return _key.ContainsKey(requestPublicKey);
        }
    }

    /// <summary>
    /// Carries the query either as a structured body or as the requestJson string, and whichever is
    /// null is left out of the JSON.
    /// </summary>
    public class QueryJsonRequest : UserAuthJsonRequest
    {
        QueryJsonRequestBody _body = null;

        string _requestJsonGzip;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public QueryJsonRequestBody body
        {
            get { return _body; }
            set { _body = value; }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string requestJson
        {
            get { return _requestJsonGzip; }
            set { _requestJsonGzip = value; }
        }
    }

    /// <summary>
    /// Property names are lower-case so they serialize as the JSON field names without renaming.
    /// Every member starts null, so only the ones a caller sets appear in the request.
    /// </summary>
    public class QueryJsonRequestBody
    {
        string _scheme = null;
        string _table = null;
        QueryMatch[] _match = null;
        Sort[] _sort = null;
        CalnoRix.ZalriVio.Client.Records.DB.FieldDescriptor[] _fields = null;
        Page _page = null;
        Condition _where = null;
        QueryJsonOptions _options = null;
        string _focus = null;
        QueryExportOptions _exportOptions = null;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string scheme { get { return _scheme; } set { _scheme = value; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string table { get { return _table; } set { _table = value; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public QueryMatch[] match { get { return _match; } set { _match = value; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Sort[] sort { get { return _sort; } set { _sort = value; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public CalnoRix.ZalriVio.Client.Records.DB.FieldDescriptor[] fields { get { return _fields; } set { _fields = value; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Page page { get { return _page; } set { _page = value; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Condition where { get { return _where; } set { _where = value; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public QueryJsonOptions options { get { return _options; } set { _options = value; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string focus { get { return _focus; } set { _focus = value; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public QueryExportOptions exportOptions { get { return _exportOptions; } set { _exportOptions = value; } }
    }
}
