/*
 * Runs monitoring queries for remote callers over a single, multi-threaded service instance by
 * passing each request to an injected remote query client. A query goes through
 * ConvertToJsonRequest, which builds the JSON request body, then through the client, then through
 * ConvertToMonitorQueryResponse, which builds the caller's response. ExecuteQuery attaches the
 * caller's identity and a fresh request id to every call. GetRunningActions is ExecuteQuery with
 * the scheme and table fixed to the actions store. The only shared state is the read-only query
 * client, so concurrent calls share nothing they can change.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ZalriVio.PowerShell.Server;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace FolderTreeSync
{
    /// <summary>
    /// Implementation of IQueryMonitorService WCF contract (here, on paClient Side)
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class QueryMonitorService : SecuredBasePowerShellService<IQueryMonitorService>, IQueryMonitorService
    {
        /// <summary>
        /// Set once in the constructor and only read afterwards, which is what lets the concurrent
        /// calls on the single instance share it.
        /// </summary>
        private readonly IRemoteDataQueryClient _queryProvider;

        public QueryMonitorService(IRemoteDataQueryClient queryProvider)
        {
            _queryProvider = queryProvider ?? throw new ArgumentNullException(nameof(queryProvider));
        }

        protected override Uri ServiceHostAddress => new Uri(Consts.QUERY_MONITOR_SERVICE_URI);

        public MonitorQueryResponse ExecuteQuery(MonitorQueryRequest queryRequest)
        {
            // The user block reports type 1 together with the caller's UPN and email, both read
            // from the base service. Each call gets a new GUID as its request id, so retries can
            // be told apart.
            var request = new QueryJsonRequest
            {
                body = ConvertToJsonRequest(queryRequest),
                headers = new JsonResquestHeaders()
                {
                    user = new UserAuthorization()
                    {
                        type = 1,
                        upn = GetCallerUpn(),
                        email = GetCallerUserEmail()
                    },
                    requestId = Guid.NewGuid().ToString("D")
                }
            };

            // Blocks the service thread until the remote query finishes, with no cancellation and
            // no timeout here.
            var response = _queryProvider.QueryJson(request, CancellationToken.None).GetAwaiter().GetResult();

            return ConvertToMonitorQueryResponse(response);
        }

        public MonitorQueryResponse GetRunningActions(MonitorQueryRequest query)
        {
            // Overwrites whatever scheme and table the caller sent, and changes the caller's
            // request object itself before passing it on.
            query.Scheme = ClusterActionProvider.ActionsDBName;
            query.Table = "Actions";

            return ExecuteQuery(query);
        }

        private static QueryJsonRequestBody ConvertToJsonRequest(MonitorQueryRequest request)
        {
            // Fields must be non-null, because Select throws on null. A null Sort gives a null
            // sort array. Match always holds one entry, even when no search term was given.
            return new QueryJsonRequestBody
            {
                scheme = request.Scheme,
                table = request.Table,
                fields = request.Fields.Select(x => new FieldDescriptor() { field = x }).ToArray(),
                sort = request.Sort?.Select(x => new Sort { field = x.Item1, dir = ConvertSortDirection(x.Item2) }).ToArray(),
                where = ConditionParser.ParseWhereClause(request.Where),
                page = new Page
                {
                    // Skip and Take become the page offset and size. TakeAll is passed along as it
                    // is, for the remote side to read.
                    offset = request.Skip,
                    size = request.Take,
                    takeAll = request.TakeAll
                },
                focus = request.Focus,
                match = new[]
                {
                    new QueryMatch
                    {
                        // Export options are always built, so an unsupported ExportFileFormat
                        // throws even when no export file was asked for.
                        field = request.SearchField,
                        term = request.Search
                    }
                },
                options = new QueryJsonOptions
                {
                    translateEnums = request.TranslateEnums,
                    counters = new CounterQueryOptions
                    {
                        returnOnlyValue = true,
                    },
                    nodeId = request.NodeId,
                },
                exportOptions = new QueryExportOptions
                {
                    FileName = request.ExportFileName,
                    FileFormat = ConvertFormatType(request.ExportFileFormat)
                }
            };
        }

        private static MonitorQueryResponse ConvertToMonitorQueryResponse(JToken json)
        {
            // The cast throws if the response is not a JSON object.
            var j = (JObject)json;
            // Data and dataFilePath are read first as raw strings. A missing property gives null,
            // while an object or array gives its JSON text.
            var jdata = json["data"];
            var data = jdata?.ToString();
            var dataFilePath = json["dataFilePath"]?.ToString();
            // The two properties are removed before ToObject so the typed deserialization never
            // processes the data payload. This changes the JToken the caller passed in.
            if (j.Property("data") != null) j.Property("data").Remove();
            if (j.Property("dataFilePath") != null) j.Property("dataFilePath").Remove();
            var r = json.ToObject<QueryJsonResponse>();
            var stats = r.Stats;
            var q = new MonitorQueryResponse
            {
                Data = data,
                DataFilePath = dataFilePath,
                Success = r.Success,
                Error = ExtractOnlyFirstLineOfMultiLineString(r.Error),
                ErrorCode = r.ErrorCode,
                Total = r.Total,
                Returned = r.Returned,
                Stats = stats == null
                    ? null
                    : new MonitorQueryStats
                    {
                        DriverTime = stats.driverTime,
                        Channels = stats.channels,
                        SearchIni = stats.searchIni,
                        SearchIniNodeAvg = stats.searchIniNodeAvg,
                        SearchIniNodeMax = stats.searchIniNodeMax,
                        Seek = stats.seek,
                        Collect = stats.collect,
                    },
                CurrentTime = TimeConvertors.ConvertFromEpochTime(r.CurrentTime).ToLocalTime(),
                RequestId = r.RequestId,
            };
            // Stats stays null when the response has none. CurrentTime arrives as epoch time and
            // is returned in the server's local time.
            return q;
        }
        
        // There is no specific error value, instead, error object may contain multi-line string (line return, newline or both) and we only expect one.
        private static string ExtractOnlyFirstLineOfMultiLineString(string value)
        {
            // Splits on either character, so "Timeout\r\nat node" yields "Timeout". An input that
            // starts with a line break yields an empty string, and null or whitespace-only input
            // yields null.
            return string.IsNullOrWhiteSpace(value)
                ? null
                : value.Split('\n', '\r').FirstOrDefault();
        }

        private static string ConvertSortDirection(SortDirection direction)
        {
            switch (direction)
            {
                case SortDirection.Asc: return "asc";
                case SortDirection.Desc: return "desc";
                // Any value other than Asc or Desc throws, so the whole query fails before
                // anything is sent.
                default: throw new NotSupportedException($"The value '{direction}' for sort direction is not supported");
            }
        }

        private static string ConvertFormatType(FormatType format)
        {
            switch (format)
            {
                case FormatType.Csv: return "csv";
                case FormatType.Json: return "json";
                default:
                    // Only Csv and Json are supported, and any other format throws.
                    throw new NotSupportedException($"File format is not supported: {format}");
            }
        }

        /// <summary>
        /// Returns true without calling the query client, so it only shows that the host answers.
        /// </summary>
        public bool IsAlive()
        {
            // alive call
            return true;
        }
    }
}
