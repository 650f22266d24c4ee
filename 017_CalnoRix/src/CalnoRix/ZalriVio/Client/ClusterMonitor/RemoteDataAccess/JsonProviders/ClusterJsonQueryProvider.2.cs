/*
 * QueryJson turns a JSON query request into options and query parameters, sends the query down one
 * of several collection paths, and then either exports every row to a temporary file or converts
 * one page of records for the reply. The paths are stopping a continual query, the agent gateway,
 * local node calls through processSelector, and gateway-to-gateway calls. Exceptions raised inside
 * the query are turned into a failed response, with an error code for known types, and are not
 * rethrown. Every reply that passes the try block gets total timing, the current epoch time and
 * the request id before it becomes a JToken. A take-all export reads length-prefixed protobuf
 * records from each result token through processSelector, writes them as JSON or CSV, and then
 * clears that token.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.CollectedDataConversion;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataCollection;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataCollection.ConnectionData.ClusterGateway;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.QueriedData;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using ZalriVio.Common.ServiceSecurity;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Schema;
using EventsReport;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public partial class ClusterJsonQueryProvider : ClusterJsonProvider, ICacheableProvider
    {
        /// <summary>
        /// Hands the stop to the agent orchestrator; QueryJson calls this for requests whose
        /// continual-query action is StopContinualQuery.
        /// </summary>
        public void StopContinualQuery(QueryParams queryParams)
        {
            collectionOrchestratorAgent.StopQuery(queryParams);
        }

        public async Task<JToken> QueryJson(QueryJsonRequest queryRequest, CancellationToken cancellationToken)
        {
            QueryResponse queryresponse = new QueryResponse();
            JObject[] dataset = null;
            // Times the whole call, error handling included; the total becomes Stats.driverTime at
            // the end.
            Stopwatch totalSw = Stopwatch.StartNew();
            QueryJsonOptions requestResult = null;

            try
            {
                // Resolved first so isCompressed is known; if this throws, requestResult stays
                // null and the error reply is built uncompressed.
                requestResult = QueryJsonOptionsResolver.Resolve(queryRequest);

                Stopwatch driverSw;
                                
                var query = counterMapper.Map(queryRequest);

                // A stop request returns here with a bare success reply and no dataset, skipping
                // settings validation, routing, stats and the request-id stamping done at the end.
                if (query.Options?.ContinualQueryOptions?.action == ContinualQueryAction.StopContinualQuery)
                {                    
                    StopContinualQuery(query);
                    queryresponse.Response = CreateSuccessResponse(queryRequest, query);

                    return CreateResponseJToken(queryresponse.Response, null, requestResult.isCompressed);
                }

                ValidateSettings(query.UserContext);

                if (requestResult.IncludeDataEmptyReason)
                {
                    // Scope is checked before the query only when the caller asked for data-empty
                    // reasons, so a missing scope is reported instead of an empty result.
                    PathValidator.ValidateQueryScope(query, adLoginBasedScopesManager);
                }

                // driverSw times only the collection call here; it is restarted later to time data
                // processing alone.
                driverSw = Stopwatch.StartNew();
                // Runs before routing, which then reads requestResult.nodeId and
                // requestResult.useClusterGateway.
                this.processSelector.RedirectIfNeeds(query, requestResult);

                var counters = counterMapper.FromCounterOptions(requestResult.counters);

                // Routing: if the agent-gateway feature accepts the request, a continual-query
                // token selects a single node and otherwise all nodes are queried; if not,
                // useClusterGateway and nodeId choose among four paths. For example,
                // useClusterGateway false with nodeId "n1" calls processSelector.QuerySingleNode.
                if (paCollectionGatewayFeature.processQueryRequestInAgentWithRequestBody(query, requestResult))
                {
                    if ((query.Options?.ContinualQueryOptions?.queryToken != null))
                    {
                        queryresponse = await collectionOrchestratorAgent.QuerySingleNodeAsync(query.Options?.ContinualQueryOptions?.queryToken, query, cancellationToken);

                        QueryAPIPerformanceLogger.ReportEvent("ContinualQuerySingleNode_ClusterGateway", null, null, new Tuple<string, Object>("requestId", query.requestId),
                                                                    new Tuple<string, Object>("driverTimeElapsed", driverSw.ElapsedMilliseconds.ToString()));
                    }
                    else
                    {
                        queryresponse = await collectionOrchestratorAgent.QueryDataAsync(query, cancellationToken, false);

                        QueryAPIPerformanceLogger.ReportEvent("ContinualQueryAllNodes_ClusterGateway", null, null, new Tuple<string, Object>("requestId", query.requestId),
                                                                    new Tuple<string, Object>("driverTimeElapsed", driverSw.ElapsedMilliseconds.ToString()));
                    }
                }
                else
                {                    
                    // The two local paths are synchronous calls and do not take the cancellation
                    // token.
                    if (!requestResult.useClusterGateway)
                    {
                        if (!string.IsNullOrEmpty(requestResult.nodeId))
                        {
                            // call each node local
                            queryresponse = processSelector.QuerySingleNode(requestResult.nodeId, query);

                            QueryAPIPerformanceLogger.ReportEvent("QuerySingleNode", null, null, new Tuple<string, Object>("requestId", query.requestId),
                                                                      new Tuple<string, Object>("driverTimeElapsed", driverSw.ElapsedMilliseconds.ToString()));
                        }
                        else
                        {
                            queryresponse = processSelector.QueryData(query);

                            QueryAPIPerformanceLogger.ReportEvent("QueryAllNodes", null, null, new Tuple<string, Object>("requestId", query.requestId),
                                                                      new Tuple<string, Object>("driverTimeElapsed", driverSw.ElapsedMilliseconds.ToString()));
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(requestResult.nodeId))
                        {
                            // call single gateway node
                            queryresponse = await collectionOrchestratorGWToGW.QuerySingleNode(requestResult.nodeId, query, cancellationToken);

                            QueryAPIPerformanceLogger.ReportEvent("QuerySingleNode_ClusterGateway", null, null, new Tuple<string, Object>("requestId", query.requestId),
                                                                      new Tuple<string, Object>("driverTimeElapsed", driverSw.ElapsedMilliseconds.ToString()));
                        }
                        else
                        {
                            // call all gateway node
                            queryresponse = await collectionOrchestratorGWToGW.QueryData(query, cancellationToken);

                            QueryAPIPerformanceLogger.ReportEvent("QueryAllNodes_ClusterGateway", null, null, new Tuple<string, Object>("requestId", query.requestId),
                                                                      new Tuple<string, Object>("driverTimeElapsed", driverSw.ElapsedMilliseconds.ToString()));
                        }
                    }
                }

                if (requestResult.IncludeDataEmptyReason)
                {
                    // Scope is checked again only when the dataset came back null or empty, so an
                    // empty answer caused by a scope problem ends up in the scope catch and not as
                    // an empty success.
                    if (queryresponse.Dataset == null || queryresponse.Dataset.Any() == false)
                    {
                        PathValidator.ValidateQueryScope(query, adLoginBasedScopesManager);
                    }
                }

                // Restarting the same stopwatch makes the ProcessData event report only export or
                // conversion time.
                driverSw.Restart();

                // A null Page or a false TakeAll takes the paging branch; take-all leaves dataset
                // null and returns the rows through DataFilePath.
                if (query.Page?.TakeAll ?? false)
                {
                    queryresponse.Response.DataFilePath = HandleTakeAll(queryresponse, query, queryRequest.body.exportOptions);
                }
                else
                {
                    // Page min and max values are rewritten in place on the response before the
                    // records are converted.
                    HandlePageInfoFields(queryresponse.Response?.Pages, requestResult, query);

                    // conversion data entries
                    dataset = jsonDataConversion.ConvertRecordsData(queryresponse.Dataset, requestResult, query, counters);
                }

                QueryAPIPerformanceLogger.ReportEvent("ProcessData", null, null, new Tuple<string, Object>("requestId", query.requestId),
                                                                      new Tuple<string, Object>("driverTimeElapsed", driverSw.ElapsedMilliseconds.ToString()));
                driverSw.Stop();

                query = null;
                driverSw = null;

            }
            catch (MonitorSolveException ex)
            {
                // The error code comes from the exception itself, and Error is then overwritten
                // with the message alone, replacing the message and stack trace set by
                // CreateErrorResponse.
                queryresponse = CreateErrorResponse(queryresponse, ex, (SolveMonitorErrorCode)ex.ErrorCode);
                queryresponse.Response.Error = ex.Message;

                QueryAPIPerformanceLogger.ReportError("Error", queryJsonMethod, null, new Tuple<string, Object>("requestId", queryRequest.headers.requestId),
                                    new Tuple<string, Object>("errorMsg", ex.Message),
                                    new Tuple<string, Object>("stackTrace", ex.StackTrace));
            }
            catch (ScopeIsNotFoundException ex)
            {
                // Any ScopeIsNotFoundException raised in the try block, including those from
                // either scope check, is reported as DataEmptyFolderNotFound.
                queryresponse = CreateErrorResponse(queryresponse, ex, SolveMonitorErrorCode.DataEmptyFolderNotFound);

                QueryAPIPerformanceLogger.ReportError("Error", queryJsonMethod, null, new Tuple<string, Object>("requestId", queryRequest.headers.requestId),
                                    new Tuple<string, Object>("errorMsg", ex.Message),
                                    new Tuple<string, Object>("stackTrace", ex.StackTrace));
            }
            catch (GetDSUserFailedException ex)
            {
                queryresponse = CreateErrorResponse(queryresponse, ex, SolveMonitorErrorCode.DSUserNotFound);

                QueryAPIPerformanceLogger.ReportError("Error", queryJsonMethod, null, new Tuple<string, Object>("requestId", queryRequest.headers.requestId),
                                    new Tuple<string, Object>("errorMsg", ex.Message),
                                    new Tuple<string, Object>("stackTrace", ex.StackTrace));
            }
            catch (EvaluationFailedException ex)
            {
                queryresponse = CreateErrorResponse(queryresponse, ex, SolveMonitorErrorCode.UseSolveNotAllowed);

                QueryAPIPerformanceLogger.ReportError("Error", queryJsonMethod, null, new Tuple<string, Object>("requestId", queryRequest.headers.requestId),
                                    new Tuple<string, Object>("errorMsg", ex.Message),
                                    new Tuple<string, Object>("stackTrace", ex.StackTrace));
            }
            catch (Exception e)
            {
                // Last catch, so only exceptions not matched above reach it; it sets no ErrorCode.
                queryresponse = CreateErrorResponse(queryresponse, e);

                QueryAPIPerformanceLogger.ReportError("Error", queryJsonMethod, null, new Tuple<string, Object>("requestId", queryRequest.headers.requestId),
                                    new Tuple<string, Object>("errorMsg", e.Message),
                                    new Tuple<string, Object>("stackTrace", e.StackTrace));
            }
            // Stats can be missing after an error or when the collection path supplied none; it is
            // created so driverTime can always be set.
            if (queryresponse.Response.Stats == null)
            {
                queryresponse.Response.Stats = new ExecutionStats();
            }
            // Elapsed milliseconds for the whole call; for example, 250 ms from start to here
            // gives driverTime 250.
            queryresponse.Response.Stats.driverTime = totalSw.ElapsedMilliseconds;
            queryresponse.Response.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);
            queryresponse.Response.RequestId = queryRequest.headers.requestId;

            // requestResult is null only when Resolve threw, in which case the reply is not
            // compressed.
            var isCompressed = requestResult?.isCompressed ?? false;
            return CreateResponseJToken(queryresponse.Response, dataset, isCompressed);
        }

        /// <summary>
        /// Treats a null page list as empty and works out the retrieval strategy once for all
        /// pages.
        /// </summary>
        private static void HandlePageInfoFields(IReadOnlyCollection<PageInfoDataContract> pages, QueryJsonOptions queryJson, QueryParams queryParams)
        {
            string dataRetrivalStrategy = DataTypeStrategyHelper.GetDataRerevialStrategy(queryParams);

            var pagesValues = pages ?? Enumerable.Empty<PageInfoDataContract>();

            foreach (var pageInfoContract in pagesValues)
            {
                pageInfoContract.MinValue = ConvertPageInfoFieldValue(pageInfoContract.MinValue, queryJson, queryParams.Table, dataRetrivalStrategy);
                pageInfoContract.MaxValue = ConvertPageInfoFieldValue(pageInfoContract.MaxValue, queryJson, queryParams.Table, dataRetrivalStrategy);
            }
        }

        private static object ConvertPageInfoFieldValue(object value, QueryJsonOptions queryJson, string tableName, string dataRetrivalStrategy)
        {
            // Keeps the original value when the mapper cannot convert it, so a failed mapping
            // never clears a min or max.
            return !PageInfoFieldMapper.TryConvertPageFieldValue(value, queryJson, tableName, dataRetrivalStrategy, out var mappedValue) ? value : mappedValue;
        }

        /// <summary>
        /// Used only for stop requests; it sets no Stats, dataset or error code.
        /// </summary>
        private static QueryJsonResponse CreateSuccessResponse(QueryJsonRequest queryRequest, QueryParams queryParams)
        {
            return new QueryJsonResponse
            {
                Success = true,
                RequestId = queryRequest.headers.requestId,
                CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow),
            };
        }

        /// <summary>
        /// The file is written and the writer disposed before permissions are changed. A format
        /// other than "json" or "csv" writes no records, but the path is still returned.
        /// </summary>
        private string HandleTakeAll(QueryResponse queryresponse, QueryParams queryParams, QueryExportOptions exportOptions)
        {
            var filePath = GetFilePath(queryParams, exportOptions);

            using (var stream = libSecureStream.SecureStream.GetStreamWriter(filePath, false))
            {
                switch (exportOptions.FileFormat)
                {
                    case "json":
                        WriteJsonTo(queryresponse, stream);
                        break;
                    case "csv":
                        WriteCsvTo(queryresponse, queryParams, stream);
                        break;
                    default:
                        break;
                }
            }

            ChangeFilePermission(filePath, queryParams.Upn);

            return filePath;
        }

        /// <summary>
        /// Without a file name, the default is the table name followed by the local time in
        /// yyyy_MM_dd_HH_mm_ss. Any extension is replaced by FileFormat, so "report.txt" with
        /// format "csv" becomes "report.csv".
        /// </summary>
        private string GetFilePath(QueryParams queryParams, QueryExportOptions exportOptions)
        {
            var fileName = string.IsNullOrWhiteSpace(exportOptions.FileName) ? $"{queryParams.Table}_{DateTime.Now:yyyy_MM_dd_HH_mm_ss}" : exportOptions.FileName;
            var tmpDir = Path.GetTempPath();
            Directory.CreateDirectory(tmpDir);

            var baseDir = Path.GetFullPath(tmpDir);
            // The trailing separator stops a sibling folder whose name merely begins with the temp
            // folder name from passing the prefix check below.
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                baseDir += Path.DirectorySeparatorChar;
            }

            var filePath = Path.GetFullPath(Path.ChangeExtension(Path.Combine(baseDir, fileName), exportOptions.FileFormat));
            // A name that climbs out with ".." or is itself rooted resolves outside baseDir and
            // throws; QueryJson's general catch turns that into a failed reply.
            if (!filePath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The export file name must refer to a file inside the temporary folder.");
            }

            return filePath;
        }

        private void WriteCsvTo(QueryResponse queryResponse, QueryParams queryParams, StreamWriter streamWriter)
        {
            // The order of the query fields sets both the header and the value order of every CSV
            // row.
            var columns = queryParams.Fields.Select(f => f.FieldName).ToList();
            streamWriter.WriteLine(CsvConvertor.GetCsvHeader(columns));
            foreach (var recordData in EnumerateRecordData(queryResponse))
            {
                var entry = CsvConvertor.GetCsvEntryForRecordData(columns, recordData);
                streamWriter.WriteLine(entry);
            }
        }

        private void WriteJsonTo(QueryResponse queryResponse, StreamWriter streamWriter)
        {
            // Unlike the CSV writer, this collects every record into a list before serializing, so
            // the whole export is held in memory at once.
            var json = JsonConvert.SerializeObject(EnumerateRecordData(queryResponse).ToList());

            streamWriter.Write(json);
        }

        /// <summary>
        /// Records are yielded lazily from one result token after another. A non-positive Total
        /// skips the tokens entirely, so DataTokens is not read.
        /// </summary>
        private IEnumerable<ZalriVioRecordData> EnumerateRecordData(QueryResponse queryResponse)
        {
            var queryDataTokens = (queryResponse.Response.Total <= 0)
                ? Enumerable.Empty<QueryDataToken>()
                : queryResponse.DataTokens;

            foreach (var queryDataToken in queryDataTokens)
            {
                using (var stream = this.processSelector.ReadQueryResults(queryDataToken))
                {
                    // Each token's stream holds protobuf messages, each preceded by a fixed 32-bit
                    // length; the deserializer returns null at the end of the stream, which ends
                    // the loop.
                    var recordData = Serializer.DeserializeWithLengthPrefix<ZalriVioRecordData>(stream, PrefixStyle.Fixed32);

                    while (recordData != null)
                    {
                        yield return recordData;

                        recordData = Serializer.DeserializeWithLengthPrefix<ZalriVioRecordData>(stream, PrefixStyle.Fixed32);
                    }
                }

                // Clearing runs only after every record from this token has been consumed, because
                // the method is an iterator.
                this.processSelector.ClearQueryResults(queryDataToken);
            }
        }
        
        /// <summary>
        /// Grants Modify on the export file to the account named by the user's UPN. Any exception
        /// is ignored, so the export path is still returned without the extra permission.
        /// </summary>
        private static void ChangeFilePermission(string filePath, string username)
        {
            try
            {
                var fileSystemAccessRule = new FileSystemAccessRule(new NTAccount(username), FileSystemRights.Modify, AccessControlType.Allow);
                var fileSecurity = File.GetAccessControl(filePath);
                fileSecurity.AddAccessRule(fileSystemAccessRule);
                File.SetAccessControl(filePath, fileSecurity);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Passes the cache refresh for this user straight to processSelector.
        /// </summary>
        public void TryRefreshCache(PrincipleContext user)
        {
            this.processSelector.TryRefreshCache(user);
        }

        /// <summary>
        /// Logs the exception and creates Response if it is missing. The reply is marked failed and
        /// Error holds the message and stack trace joined by CRLF.
        /// </summary>
        protected QueryResponse CreateErrorResponse(QueryResponse res, Exception exp)
        {
            _log.Error("Error processing web query request.", exp);

            if (res.Response == null)
                res.Response = new QueryJsonResponse();

            res.Response.Success = false;
            res.Response.Error = exp.Message + "\r\n" + exp.StackTrace;

            return res;
        }

        /// <summary>
        /// Builds the same failed reply and adds the numeric value of the error code.
        /// </summary>
        protected QueryResponse CreateErrorResponse(QueryResponse res, Exception exp, SolveMonitorErrorCode errorCode)
        {
            res = CreateErrorResponse(res, exp);
            res.Response.ErrorCode = Convert.ToInt32(errorCode);

            return res;
        }
    }
}
