/*
 * Converts a MonitorQueryRequest into the JSON query contract, sends it through the injected
 * MonitorQueryProvider and maps the JSON reply back to a MonitorQueryResponse. ExecuteQuery is the
 * single path: CreateRequestBody builds the body, the caller's identity and a new request id go
 * into the headers, the provider call is waited on synchronously, and ParseResponse takes the raw
 * data out before deserializing the rest. GetRunningActions uses the same path with a fixed scheme
 * and table.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Server;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Linq;
using System.Threading;

namespace A
{
    internal class QueryMonitorService : SecuredBasePowerShellService<IQueryMonitorService>
    {
        private readonly MonitorQueryProvider _queryProvider;

        public QueryMonitorService(MonitorQueryProvider queryProvider)
        {
            // A null provider is rejected here, so later calls can use _queryProvider without a
            // check.
            _queryProvider = queryProvider ?? throw new ArgumentNullException("queryProvider");
        }

        protected override Uri ServiceHostAddress
        {
            get
            {
                return new Uri(Consts.QUERY_MONITOR_SERVICE_URI);
            }
        }

        public MonitorQueryResponse ExecuteQuery(MonitorQueryRequest queryRequest)
        {
            // The upn and email describe the current caller. The request id is a new GUID in the
            // hyphenated D format, so each call gets its own id.
            QueryJsonRequest request = new QueryJsonRequest
            {
                body = CreateRequestBody(queryRequest),
                headers = new JsonResquestHeaders
                {
                    user = new UserAuthorization
                    {
                        type = 1,
                        upn = GetCallerUpn(),
                        email = GetCallerUserEmail()
                    },
                    requestId = Guid.NewGuid().ToString("D")
                }
            };
            // GetAwaiter().GetResult() blocks until the provider finishes and rethrows the task's
            // own exception rather than an AggregateException. With CancellationToken.None the
            // wait cannot be cancelled.
            return ParseResponse(_queryProvider.QueryJson(request, CancellationToken.None).GetAwaiter().GetResult());
        }

        public MonitorQueryResponse GetRunningActions(MonitorQueryRequest query)
        {
            // Scheme and Table are overwritten on the caller's own request object, so the change
            // is still visible after the call returns.
            query.Scheme = ClusterActionProvider.ActionsDBName;
            query.Table = "Actions";
            return ExecuteQuery(query);
        }

        private static QueryJsonRequestBody CreateRequestBody(MonitorQueryRequest request)
        {
            // Fields must be non-null because Select runs on it directly, while a null Sort gives
            // a null sort array. The export format is converted even when nothing is exported, so
            // a FormatType other than Csv or Json throws NotSupportedException for every query.
            return new QueryJsonRequestBody
            {
                scheme = request.Scheme,
                table = request.Table,
                fields = request.Fields.Select(fieldName => new FieldDescriptor
                {
                    field = fieldName
                }).ToArray(),
                sort = request.Sort?.Select(sortItem => new Sort
                {
                    field = sortItem.Item1,
                    dir = ToSortDirectionText(sortItem.Item2)
                }).ToArray(),
                where = ConditionParser.ParseWhereClause(request.Where),
                page = new Page
                {
                    offset = request.Skip,
                    size = request.Take,
                    takeAll = request.TakeAll
                },
                focus = request.Focus,
                match = new QueryMatch[1]
                {
                    new QueryMatch
                    {
                        // The match array always holds exactly one entry, even when SearchField
                        // and Search are null.
                        field = request.SearchField,
                        term = request.Search
                    }
                },
                options = new QueryJsonOptions
                {
                    translateEnums = request.TranslateEnums,
                    counters = new CounterQueryOptions
                    {
                        returnOnlyValue = true
                    },
                    nodeId = request.NodeId
                },
                exportOptions = new QueryExportOptions
                {
                    FileName = request.ExportFileName,
                    FileFormat = ToFileFormatText(request.ExportFileFormat)
                }
            };
        }

        private static MonitorQueryResponse ParseResponse(Newtonsoft.Json.Linq.JToken response)
        {
            // The cast throws InvalidCastException unless the reply is a JSON object.
            Newtonsoft.Json.Linq.JObject jObject = (Newtonsoft.Json.Linq.JObject)response;
            // ToString returns the text of a JSON string and serialized JSON for an object or
            // array, so the payload reaches the caller as raw text.
            string data = response["data"]?.ToString();
            string dataFilePath = response["dataFilePath"]?.ToString();
            // jObject and response are the same instance. Removing both properties keeps them out
            // of the typed ToObject pass, and their values now exist only in the locals above.
            jObject.Property("data")?.Remove();
            jObject.Property("dataFilePath")?.Remove();
            QueryJsonResponse queryJsonResponse = response.ToObject<QueryJsonResponse>();
            ExecutionStats stats = queryJsonResponse.Stats;
            MonitorQueryResponse monitorQueryResponse = new MonitorQueryResponse();
            monitorQueryResponse.Data = data;
            monitorQueryResponse.DataFilePath = dataFilePath;
            monitorQueryResponse.Success = queryJsonResponse.Success;
            monitorQueryResponse.Error = GetFirstLine(queryJsonResponse.Error);
            monitorQueryResponse.ErrorCode = queryJsonResponse.ErrorCode;
            monitorQueryResponse.Total = queryJsonResponse.Total;
            monitorQueryResponse.Returned = queryJsonResponse.Returned;
            // Stats stays null when the reply carries no stats.
            MonitorQueryStats monitorQueryStats = ((stats == null) ? null : new MonitorQueryStats
            {
                DriverTime = stats.driverTime,
                Channels = stats.channels,
                SearchIni = stats.searchIni,
                SearchIniNodeAvg = stats.searchIniNodeAvg,
                SearchIniNodeMax = stats.searchIniNodeMax,
                Seek = stats.seek,
                Collect = stats.collect
            });
            monitorQueryResponse.Stats = monitorQueryStats;
            // CurrentTime arrives as epoch time and is shifted into the local time zone of the
            // machine running this service.
            monitorQueryResponse.CurrentTime = TimeConvertors.ConvertFromEpochTime(queryJsonResponse.CurrentTime).ToLocalTime();
            monitorQueryResponse.RequestId = queryJsonResponse.RequestId;
            return monitorQueryResponse;
        }

        private static string GetFirstLine(string text)
        {
            // Blank or whitespace-only text becomes null. Any other text is split at each CR or LF
            // and the first piece is kept: "Timeout\r\nat X" gives "Timeout", and text that starts
            // with a line break gives an empty string.
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            return text.Split(new char[2] { '\r', '\n' }).FirstOrDefault();
        }

        private static string ToSortDirectionText(SortDirection direction)
        {
            // Any direction other than Asc or Desc throws, and that aborts building the whole
            // request body.
            return direction switch
            {
                SortDirection.Asc => "asc",
                SortDirection.Desc => "desc",
                _ => throw new NotSupportedException($"The value '{direction}' for sort direction is not supported"),
            };
        }

        private static string ToFileFormatText(FormatType format)
        {
            return format switch
            {
                FormatType.Csv => "csv",
                FormatType.Json => "json",
                _ => throw new NotSupportedException($"File format is not supported: {format}"),
            };
        }

        /// <summary>
        /// Returns true whenever a call reaches this instance.
        /// </summary>
        public bool IsAlive()
        {
            return true;
        }
    }
}
