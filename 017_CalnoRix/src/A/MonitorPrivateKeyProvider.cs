/*
 * Holds several handlers and helpers for the cluster monitor. MonitorPrivateKeyProvider fetches a
 * key set from a monitor node through a service client and turns each failed check into a coded
 * credentials exception. Two WebSocket handlers parse a JSON request, call a service, return the
 * result as a JToken, log failures through _logManager and report a "ReturnFromQuery" performance
 * event in their finally blocks. QueryResourceResolver decides whether a table filter can be
 * served by primary key, by property index or only by reading all records. QueryPerformanceTimes
 * is a plain holder for timing values and a scanned-item count.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    /// <summary>
    /// The class is responsible for providing a requested private key from a given ZalriVioCluster using a given Id to get it
    /// </summary>
    class MonitorPrivateKeyProvider : IMonitorPrivateKeyProvider
    {
        /// <summary>
        /// Set once by the constructor and not checked for null there, so a null cluster only
        /// surfaces as an exception inside GetPrivateKey, where it is logged and rethrown.
        /// </summary>
        private readonly MonitorCluster cluster;
        public MonitorPrivateKeyProvider(MonitorCluster cluster)
        {
            this.cluster = cluster;
        }
        
        private static readonly ILog log = LogManager.GetLogger("MonitorPrivateKeyProvider");
        /// <summary>
        /// Looks up the node, opens a client, fetches the key set by keysId, rejects missing or
        /// expired sets and returns the last entry of Keys. Each check has its own
        /// ValidateCredentialsErrorCode, so callers can tell MonitorNotFound, MonitorUnreachable,
        /// KeyNotFound and KeyExpired apart.
        /// </summary>
        public string GetPrivateKey(string monitorId, string keysId)
        {
            try
            {
                var monitorNode = cluster.Nodes.GetNode(monitorId);
                if (monitorNode == null)
                {
                    throw new ValidateCredentialsException(ValidateCredentialsErrorCode.MonitorNotFound, "Monitor Not Found " + monitorId);
                }

                // The using block disposes the client on every exit path, including the throws
                // inside it.
                using (var client = monitorNode.GetOrCreateClient<IGetKeysService>("GetKeysService", false))
                {
                    // The null-conditional covers both a null client and a client without a proxy,
                    // and both are reported as MonitorUnreachable.
                    var proxy = client?.Proxy;
                    if (proxy == null)
                    {
                        throw new ValidateCredentialsException(ValidateCredentialsErrorCode.MonitorUnreachable, "Could not establish a proper WCF connection for " + monitorId);
                    }

                    var keys = proxy.GetKeysData(keysId);
                    if (keys == null)
                    {
                        throw new ValidateCredentialsException(ValidateCredentialsErrorCode.KeyNotFound, "Could not find key pair for the supplied Id: " + keysId);
                    }

                    // This check runs only after the null check, so IsExpired is never called on a
                    // missing key set.
                    if (keys.IsExpired())
                    {
                        throw new ValidateCredentialsException(ValidateCredentialsErrorCode.KeyExpired, "Key Id: " + keysId + " is Expired!");
                    }

                    // Last() takes the final element of Keys. An empty Keys throws
                    // InvalidOperationException, which the catch below logs and rethrows.
                    return keys.Keys.Last();
                }
            }
            catch (Exception ex)
            {
                log.Error("Error while getting private key due to: " + ex.Message, ex);
                // A bare throw keeps the original exception and stack trace, so callers still
                // receive the ValidateCredentialsException with its error code.
                throw;
            }
        }
    }

    /// <summary>
    /// Client for getting query pages in JSON format over WCF.
    /// </summary>
    class WebSocketGetQueryPagesProvider : WebSocketProviderAsync
    {
        private readonly MonitorCluster cluster;

        private readonly CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors.IQueryJsonConverter queryJsonConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:A.WebSocketGetQueryPagesProvider" /> class.
        /// </summary>
        /// <param name="cluster">The cluster.</param>
        /// <param name="presets">The presets.</param>
        /// <param name="queryJsonConverter">The JSON converter.</param>
        /// <exception cref="T:System.ArgumentNullException">cluster</exception>
        public WebSocketGetQueryPagesProvider(MonitorCluster cluster, CalnoRix.ZalriVio.Client.Presets.IPresetResolver presets, CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors.IQueryJsonConverter queryJsonConverter) : base(presets, LogManager.GetLogger("WebSocketGetQueryPagesProvider"))
        {
            // presets is passed to the base constructor without a check here, while cluster and
            // queryJsonConverter are rejected when null.
            this.cluster = cluster ?? throw new ArgumentNullException("cluster");
            this.queryJsonConverter = queryJsonConverter ?? throw new ArgumentNullException("queryJsonConverter");
            // APIName appears in every error log entry and performance event this handler writes.
            this.APIName = "getQueryPages";
        }

        /// <summary>
        /// Performs the asynchronous operation executing the API.
        /// </summary>
        /// <returns>response to query</returns>
        protected override async System.Threading.Tasks.Task<object> ExecuteAsync(object query, System.Threading.CancellationToken cancellationToken)
        {
            // Declared outside the try so that catch and finally can read the requestId. It stays
            // null when parsing fails, and those logs then carry a null requestId.
            GetQueryPagesRequest request = null;
            try
            {
                // A null query becomes an empty string, and JObject.Parse throws on it. The input
                // must be a JSON object, and any parse error takes the catch path.
                request = JObject.Parse(query?.ToString() ?? "").ToObject<GetQueryPagesRequest>();
                var response = await GetQueryPagesAsync(request);
                return JToken.FromObject(response);
            }
            catch (Exception ex)
            {
                this._logManager.LogError(this.executeAPIEventName, "failed to process query: " + ex.Message, new List<Tuple<string, object>>
                {
                    Tuple.Create<string, object>("API", this.APIName),
                    Tuple.Create<string, object>("requestId", request?.headers?.requestId),
                    Tuple.Create<string, object>("errorMsg", ex.Message),
                    Tuple.Create<string, object>("stackTrace", ex.StackTrace)
                });
                // Every failure is rethrown as MonitorSolveException with code 413 and the
                // original message. The original type and stack trace survive only in the log
                // entry above.
                throw new MonitorSolveException(ex.Message, 413);
            }
            finally
            {
                // Runs on success and on failure alike, so each call reports "ReturnFromQuery",
                // with a null requestId if parsing failed.
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, Tuple.Create<string, object>("API", APIName), Tuple.Create<string, object>("requestId", request?.headers?.requestId));
            }
        }

        /// <summary>
        /// Performs the asynchronous query request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The response</returns>
        private async System.Threading.Tasks.Task<GetQueryPagesResponse> GetQueryPagesAsync(GetQueryPagesRequest request)
        {
            // An unknown node is returned as a failed response with ErrorCode 18 rather than
            // thrown, so it never reaches the 413 path in ExecuteAsync.
            var node = this.cluster.GetNode(request.NodeId);
            if (node == null)
            {
                return new GetQueryPagesResponse()
                {
                    Success=false,
                    Error = "Node " + request.NodeId + " was not found in cluster",
                    ErrorCode=18
                };
            }

            // QueryCacheId is sent as PartitionId and UpperBound as Uppebound. The other paging
            // fields are copied by name.
            var pagesRequest = new GetPagesRequest()
            {
                PartitionId = request.QueryCacheId,
                Offset = request.Offset,
                Uppebound =request.UpperBound,
                SmallestPageSize = request.SmallestPageSize,
                MaxPages = request.MaxPages
            };

            // The page list comes from the node's data node proxy. Only after it arrives are the
            // query, options and key derived, and they are used only to convert page bounds.
            var response = await node.GetDataNode().Proxy.GetPages(pagesRequest);
            var queryRequest = request.QueryJsonRequest;
            
            var query = queryJsonConverter.Map(queryRequest);
            QueryJsonOptions options = VKB.J(queryRequest);
            string queryKey = WKB.J(query);

            // Pages stays null when the service returns no page list. Each page's Count and Offset
            // are copied unchanged, and Min and Max go through ConvertBoundValue; a null Min or
            // Max passes a null value.
            return new GetQueryPagesResponse()
            {
                Success=true,
                Pages=response.Pages?.Select(page =>
                new DatasetPageInfoDataContract()
                {
                    Count = page.Count,
                    Offset = page.Offset,
                    MinValue = ConvertBoundValue(page.Min?.Value, options, query.Table, queryKey),
                    MaxValue = ConvertBoundValue(page.Max?.Value, options, query.Table, queryKey)
                }).ToArray()
            };
        }

        /// <summary>
        /// Returns the converted value when BKB.J reports success, otherwise the original value
        /// unchanged, so a bound is never lost when conversion does not apply.
        /// </summary>
        private static object ConvertBoundValue(object value, QueryJsonOptions options, string table, string queryKey)
        {
            if (!BKB.J(value, options, table, queryKey, out var converted))
            {
                return value;
            }

            return converted;
        }
    }

    /// <summary>
    /// Chooses how records are fetched for a table filter, preferring a key or index lookup over
    /// reading the whole table.
    /// </summary>
    class QueryResourceResolver
    {
        /// <summary>
        /// Returns the first equality predicate whose field is indexed or a primary key. It
        /// searches depth first through nested "and" groups, and field is null whenever null is
        /// returned. For example, and(status eq 1, and(id eq 5)) with status unindexed skips
        /// status, recurses into the inner group and returns id eq 5.
        /// </summary>
        public static QueryPredicate FindIndexedPredicate(
          string tableName,
          QueryBooleanParams predicate,
          out ZalriVioFieldDescriptor field)
        {
            field = null;
            if (predicate is QueryPredicate)
            {
                QueryPredicate queryPredicate = (QueryPredicate)predicate;
                // Only "eq" with a field and a non-null value qualifies, because a lookup needs
                // one exact key.
                if (queryPredicate.Field == null || queryPredicate.Field.Value == null || queryPredicate.Operator != "eq")
                    return null;
                // The descriptor is taken from the static schema by table and property name. What
                // happens on an unknown name depends on the schema indexers.
                ZalriVioFieldDescriptor fieldDescriptor = ZalriVioSchemaFactory.Schema[tableName][queryPredicate.Field.PropertyName];
                if (fieldDescriptor.IsIndexed || fieldDescriptor.IsPrimaryKey)
                {
                    field = fieldDescriptor;
                    return queryPredicate;
                }
            }
            else if (predicate is QueryLogicalParams)
            {
                QueryLogicalParams logicalParams = (QueryLogicalParams)predicate;
                // Under "and" every matching row satisfies each item, so one indexed equality item
                // is enough to locate candidates. Any other operator makes the whole group return
                // null.
                if (logicalParams.LogicalOperator != "and")
                    return null;
                // Items are tried in order and the first match wins. The recursive call resets
                // field to null before each attempt.
                foreach (QueryBooleanParams predicate1 in logicalParams.Items)
                {
                    QueryPredicate queryPredicate = FindIndexedPredicate(tableName, predicate1, out field);
                    if (queryPredicate != null)
                        return queryPredicate;
                }
            }
            return null;
        }
        /// <summary>
        /// A primary key match gives a Records descriptor with that key. An indexed match gives a
        /// PropertyIndex descriptor with IndexProperty and Key. A null predicate or no match gives
        /// a plain Records descriptor for the whole table.
        /// </summary>
        public static ResourceDescriptor GetResourceDescriptor(
          string tableName,
          QueryBooleanParams predicate)
        {
            if (predicate != null)
            {
                ZalriVioFieldDescriptor field;
                QueryPredicate query = FindIndexedPredicate(tableName, predicate, out field);
                if (query != null)
                {
                    object key = query.Field.Value;
                    if (field.IsPrimaryKey)
                        return new ResourceDescriptor(tableName, key, RecordsDBQueryType.Records);
                    // Enum columns get the raw value converted to the column's enum type; for
                    // example, a value of 2 becomes the member whose underlying value is 2.
                    // Enum.ToObject throws ArgumentException for a non-integral value.
                    if (field.ColumnType.IsEnum)
                        key = Enum.ToObject(field.ColumnType, key);
                    return new ResourceDescriptor(tableName, RecordsDBQueryType.PropertyIndex)
                    {
                        IndexProperty = query.Field.PropertyName,
                        Key = key
                    };
                }
            }
            return new ResourceDescriptor(tableName, RecordsDBQueryType.Records);
        }
    }
    /// <summary>
    /// No units or timing logic are set here. Callers assign each value, and PageingTime can only
    /// be set from within the assembly.
    /// </summary>
    class QueryPerformanceTimes
    {
        double getPermissions;

        public QueryPerformanceTimes()
        {
            
        }
        public double GetPermissions
        {
            get
            {
                return getPermissions;
            }
            set
            { 
                getPermissions = value;
            }
        }

        double scanDb;
        public double ScannDB
        {
            get
            {
                return scanDb;
            }
            set
            {
                scanDb = value;
            }
        }

        int scannedItems;
        public int ScannedItems
        {
            get
            {
                return scannedItems;
            }
            set
            {
                scannedItems = value;
            }
        }

        double filterByPermissions;
        public double FilterByPermissions
        {
            get
            {
                return filterByPermissions;
            }
            set
            {
                filterByPermissions = value;
            }
        }

        double pagingTime;
        public double PageingTime
        {
            get
            {
                return pagingTime;
            }
            internal set
            {
                pagingTime = value;
            }
        }
    }
    /// <summary>
    /// Synchronous counterpart of the getQueryPages handler, answering "getMonitorInfo" requests
    /// with data from an internally created provider.
    /// </summary>
    class WebSocketGetMonitorInfoProvider : WebSocketProvider
    {
        private readonly IJsonGetMonitorInfoProvider monitorInfoProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:A.WebSocketGetMonitorInfoProvider" /> class.
        /// </summary>
        /// <param name="presets">The presets object holder.</param>
        public WebSocketGetMonitorInfoProvider(CalnoRix.ZalriVio.Client.Presets.IPresetResolver presets)
          : base(presets, LogManager.GetLogger(typeof(WebSocketGetMonitorInfoProvider).FullName))
        {
            this.APIName = "getMonitorInfo";
            // The info provider is created here rather than passed in, so every instance uses a
            // UXB.
            this.monitorInfoProvider = new UXB();
        }

        /// <summary>
        /// Executes the handler with the given request.
        /// </summary>
        /// <param name="query">The request sent by the client.</param>
        /// <returns>A JSON response.</returns>
        protected override object Execute(object query)
        {
            // Kept outside the try so that the catch blocks and the finally can check whether
            // parsing and headers succeeded.
            KKB parsedQuery = null;

            try
            {
                parsedQuery = JObject.Parse(query?.ToString() ?? string.Empty).ToObject<KKB>();

                // Headers are required because the requestId both keys the lookup and is copied
                // onto the response. A missing headers object gets its own error code below.
                if (parsedQuery.headers == null)
                {
                    throw new MissingQueryHeadersException("Request is missing headers.");
                }

                // "RecievedQuery" is reported only after the headers are validated, so every
                // reported request has a requestId.
                QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null, Tuple.Create<string, object>("API", this.APIName), Tuple.Create<string, object>("requestId", parsedQuery.headers.requestId));

                var response = this.monitorInfoProvider.GetMonitorInfo(parsedQuery.headers.requestId);
                // The response's RequestId is overwritten with the request's own id, whatever the
                // provider set.
                response.RequestId = parsedQuery.headers.requestId;

                JToken responseJObject = JToken.FromObject(response);

                this._logManager.LogDebug(this.executeAPIEventName, "Received response for settings query.", null);

                return responseJObject;
            }
            catch (MissingQueryHeadersException ex1)
            {
                this._logManager.LogError("QueryMissingHeaders", "failed to parse query headers", new List<Tuple<string, object>>
                {
                  Tuple.Create<string, object>("API", this.APIName),
                  Tuple.Create<string, object>("requestJson", query)
                });
                // This catch precedes the general one, so missing headers map to MissingHeaders
                // rather than ParseError.
                throw new MonitorSolveException(ex1.Message, Convert.ToInt32((object)SolveMonitorErrorCode.MissingHeaders));
            }
            catch (Exception ex2)
            {
                this._logManager.LogError(this.executeAPIEventName, "failed to process query: " + ex2.Message, new List<Tuple<string, object>>
                {
                  Tuple.Create<string, object>("API", this.APIName),
                  Tuple.Create<string, object>("requestId", (object) parsedQuery?.headers?.requestId),
                  Tuple.Create<string, object>("errorMsg", ex2.Message),
                  Tuple.Create<string, object>("stackTrace", ex2.StackTrace)
                });
                // Every other failure, including exceptions from GetMonitorInfo itself, is
                // reported to the caller as ParseError.
                throw new MonitorSolveException(ex2.Message, Convert.ToInt32((object)SolVEGeneralErrors.ParseError));
            }
            finally
            {
                // Unlike getQueryPages, "ReturnFromQuery" is reported only when headers were
                // parsed, which matches the "RecievedQuery" event above.
                if (parsedQuery?.headers != null)
                {
                    QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, Tuple.Create<string, object>("API", this.APIName), Tuple.Create<string, object>("requestId", parsedQuery.headers.requestId));
                }
            }
        }
    }
}
