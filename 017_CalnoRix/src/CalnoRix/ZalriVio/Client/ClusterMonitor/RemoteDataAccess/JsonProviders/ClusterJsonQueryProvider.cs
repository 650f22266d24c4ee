/*
 * Turns a JSON query request into a query, runs it against one of several back ends and shapes the
 * result into a JSON token. QueryJson is the single entry point. It maps the request and picks a
 * path: stop a continual query, run a continual query, query the direct provider, or query through
 * the cluster gateway adapter. On the take-all path it writes results to an export file; otherwise
 * it converts records into counters. Export files are built by CreateCsvFile, which resolves a
 * temp-folder path, streams length-prefixed records per data token and grants the caller Modify
 * access. Every caught exception becomes a failed response with message, stack trace and, where
 * mapped, an error code.
 */
using FolderTreeSync;
using paClient.ClusterMonitor.Client;
using libSecureStream;
using log4net;
using Newtonsoft.Json.Linq;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using static Newtonsoft.Json.JsonConvert;
using static System.String;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    /// <summary>
    /// Serves remote JSON queries on top of ClusterJsonProvider, which supplies the logger and the
    /// response token builder.
    /// </summary>
    public class ClusterJsonQueryProvider : ClusterJsonProvider, IRemoteDataQueryClient
    {
        /// <summary>
        /// Source label passed to QueryAPIPerformanceLogger.ReportError for every caught exception.
        /// </summary>
        private const string Tag = "JsonQueryProvider";

        private readonly ClusterQueryProvider _queryProvider;
        private readonly IQueryJsonConverter _jsonConverter;
        private readonly IRecordCsvProvider _recordCsvProvider;
        private readonly IRecordDataConverter _recordDataConverter;
        private readonly IClusterContinualQueryProvider _continualClusterQueryProvider;
        /// <summary>
        /// Wraps the gateway driver so its single-node and all-node queries can be awaited like the
        /// continual provider's calls.
        /// </summary>
        private readonly ClusterQueryProviderAdapter _clusterQueryProvider;
        private readonly IRepositoryTree _repoTree;
        /// <summary>
        /// Decides per request whether the continual query provider handles the query instead of
        /// the one-shot providers.
        /// </summary>
        private readonly ContinualQueryValidator _continualQueryValidator = new ContinualQueryValidator();

        public ClusterJsonQueryProvider(ClusterQueryProvider queryProvider, IQueryJsonConverter jsonConverter,
            IRepositoryTree repoTree, IRecordCsvProvider recordCsvProvider, IRecordDataConverter recordDataConverter,
            ClusterGateway.Driver.ClusterQueryProvider<QueryParams, ZalriVioRecordData> clusterQueryProvider,
            IClusterContinualQueryProvider continualClusterQueryProvider) :
            base(LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonQueryEngine"))
        {
            _jsonConverter = jsonConverter;
            _queryProvider = queryProvider;
            _clusterQueryProvider = new ClusterQueryProviderAdapter(clusterQueryProvider);
            _recordCsvProvider = recordCsvProvider;
            // Only the record converter is checked for null here; the other dependencies are
            // stored as given.
            _recordDataConverter = recordDataConverter ?? throw new ArgumentNullException(nameof(recordDataConverter));
            _repoTree = repoTree;
            _continualClusterQueryProvider = continualClusterQueryProvider;
        }

        /// <summary>
        /// Forwards to the continual provider; QueryJson calls this when the mapped options ask to
        /// stop a continual query.
        /// </summary>
        public void StopContinualQuery(QueryParams queryParams)
        {
            _continualClusterQueryProvider.StopQuery(queryParams);
        }

        public async Task<JToken> QueryJson(QueryJsonRequest queryRequest, CancellationToken cancellationToken)
        {
            // Starts empty so the catch blocks always have an object to fill; counters stays null
            // on the export and error paths, so those responses carry no counter rows.
            var apiResponse = new QueryResponse();
            JObject[] counters = null;
            // Spans the whole call, including failures, and is reported as Stats.driverTime at the
            // end.
            var driverTimeWatcher = Stopwatch.StartNew();
            // Declared outside the try so the compression flag can fall back to false if
            // SetDefaults throws.
            QueryJsonOptions queryOption = null;

            try
            {
                queryOption = QueryJsonRequestExtensions.SetDefaults(queryRequest);
                var query = _jsonConverter.Map(queryRequest);
                var options = query.Options;
                // A stop request short-circuits: no settings check and no query run, and the reply
                // holds only success, request id and current time.
                if ( options?.ContinualQueryOptions?.action == ContinualQueryAction.StopContinualQuery)
                {
                    StopContinualQuery(query);
                    apiResponse.Response = CreateClusterJsonResponse(queryRequest, query);
                    return CreateResponseJToken(apiResponse.Response, (JObject[])null, queryOption.isCompressed);
                }
                // Runs before any provider is touched, so a failure here is reported without
                // querying data.
                ValidateSettings(query.UserContext);

                if (queryOption.IncludeDataEmptyReason)
                {
                    // Checked up front when the caller wants empty-data reasons; anything it
                    // throws is mapped by the catch blocks below.
                    PathValidator.ValidateQueryScope(query, _repoTree);
                }

                // Times only the back-end call; it is restarted later to time result processing
                // separately.
                var stopWatchQuery = Stopwatch.StartNew();

                _queryProvider.RedirectIfNeeds(query, queryOption);

                // Derived from the counters option before the query runs; it is only used when
                // records are converted to counters.
                var recordInfoFlag = _jsonConverter.FromCounterOptions(queryOption.counters);
                // Dispatch order: continual eligibility first, then useClusterGateway, then
                // whether a nodeId is given. For example, useClusterGateway false with nodeId "n1"
                // ends in the synchronous QuerySingleNode call.
                if (_continualQueryValidator.IsContinualQueryEligible(query, queryOption))
                {
                    // A query token from the continual options targets the single node holding
                    // that continual query; without one, all nodes are queried.
                    if (query.Options?.ContinualQueryOptions?.queryToken != null)
                    {
                        apiResponse = await _continualClusterQueryProvider
                            .QuerySingleNodeAsync(query.Options?.ContinualQueryOptions?.queryToken, query, cancellationToken);
                        QueryAPIPerformanceLogger.ReportEvent("ContinualQuerySingleNode_ClusterGateway",
                            null, null, Tuple.Create("requestId", query.requestId as object), Tuple.Create("driverTimeElapsed", stopWatchQuery.ElapsedMilliseconds.ToString() as object));
                    }
                    else
                    {
                        apiResponse = await _continualClusterQueryProvider.QueryDataAsync(
                            query,
                            cancellationToken,
                            false);                       
                        QueryAPIPerformanceLogger.ReportEvent("ContinualQueryAllNodes_ClusterGateway",
                            null, null, Tuple.Create("requestId", query.requestId as object), Tuple.Create("driverTimeElapsed", stopWatchQuery.ElapsedMilliseconds.ToString() as object));
                    }
                   
                }
                else
                {
                    // The direct provider calls are synchronous and block this method until they
                    // return.
                    if (!queryOption.useClusterGateway)
                    {
                        if (!IsNullOrEmpty(queryOption.nodeId))
                        {
                            apiResponse = _queryProvider.QuerySingleNode(queryOption.nodeId, query);
                            QueryAPIPerformanceLogger.ReportEvent("QuerySingleNode",
                                null, null, Tuple.Create("requestId", query.requestId as object), Tuple.Create("driverTimeElapsed", stopWatchQuery.ElapsedMilliseconds.ToString() as object));
                        }
                        else
                        {
                            apiResponse = _queryProvider.QueryData(query);
                            QueryAPIPerformanceLogger.ReportEvent("QueryAllNodes",
                                null, null, Tuple.Create("requestId", query.requestId as object), Tuple.Create("driverTimeElapsed", stopWatchQuery.ElapsedMilliseconds.ToString() as object));
                        }
                    }
                    else
                    {
                        if (!IsNullOrEmpty(queryOption.nodeId))
                        {
                            apiResponse = await _clusterQueryProvider.QuerySingleNode(
                               queryOption.nodeId,
                               query,
                               cancellationToken);
                            QueryAPIPerformanceLogger.ReportEvent("QuerySingleNode_ClusterGateway", 
                                null, null, Tuple.Create("requestId", query.requestId as object), Tuple.Create("driverTimeElapsed", stopWatchQuery.ElapsedMilliseconds.ToString() as object));
                        }
                        else
                        {
                            apiResponse = await _clusterQueryProvider.QueryData(query, cancellationToken);
                            QueryAPIPerformanceLogger.ReportEvent("QueryAllNodes_ClusterGateway", 
                                null, null, Tuple.Create("requestId", query.requestId as object), Tuple.Create("driverTimeElapsed", stopWatchQuery.ElapsedMilliseconds.ToString() as object));
                        }

                    }
                   
                }


                if (queryOption.IncludeDataEmptyReason)
                {
                    // A second scope check only for an empty result, so an empty dataset can be
                    // told apart from a scope that does not exist.
                    if (apiResponse.Dataset == null || !apiResponse.Dataset.Any())
                        //to check if the selected scope in the query exists at all in the repository (and maybe the repository is empty)
                        PathValidator.ValidateQueryScope(query, _repoTree);
                }

                // Reused to time the export or conversion step reported as ProcessData.
                stopWatchQuery.Restart();
                // TakeAll sends every record to an export file whose path goes back in
                // DataFilePath; otherwise page bounds are converted and records become counters.
                if (query.Page?.TakeAll ?? false)
                {
                    apiResponse.Response.DataFilePath = CreateCsvFile(apiResponse, query, queryRequest.body.exportOptions);
                }
                else
                {
                    // Pages may be null; UpdatePageInfos treats that as nothing to convert.
                    UpdatePageInfos(apiResponse.Response?.Pages, queryOption, query);
                    counters = _recordDataConverter.ConvertRecordsData(apiResponse.Dataset, queryOption, query, recordInfoFlag);
                }

                QueryAPIPerformanceLogger.ReportEvent("ProcessData", null, null, 
                    Tuple.Create("requestId", query.requestId as object), Tuple.Create("driverTimeElapsed", stopWatchQuery.ElapsedMilliseconds.ToString() as object));
                stopWatchQuery.Stop();
            }
            catch (MonitorSolveException mEx)
            {
                // This exception carries its own code; Error is then replaced by the bare message,
                // dropping the stack trace CreateErrorResponse appended.
                apiResponse = CreateErrorResponse(apiResponse, mEx, (SolveMonitorErrorCode)mEx.ErrorCode);
                apiResponse.Response.Error = mEx.Message;
                QueryAPIPerformanceLogger.ReportError("Error", Tag, null, Tuple.Create("requestId", queryRequest.headers.requestId as object), Tuple.Create("errorMsg", mEx.Message as object),Tuple.Create("stackTrace", mEx.StackTrace as object));
            }
            catch (ScopeIsNotFoundException sEx)
            {
                // A missing query scope is reported as DataEmptyFolderNotFound.
                apiResponse = CreateErrorResponse(apiResponse, sEx, SolveMonitorErrorCode.DataEmptyFolderNotFound);
                QueryAPIPerformanceLogger.ReportError("Error", Tag, null, Tuple.Create("requestId", queryRequest.headers.requestId as object),Tuple.Create("errorMsg", sEx.Message as object), Tuple.Create("stackTrace", sEx.StackTrace as object));
            }
            catch(GetDSUserFailedException gEx)
            {
                apiResponse = CreateErrorResponse(apiResponse, gEx, SolveMonitorErrorCode.DSUserNotFound);
                QueryAPIPerformanceLogger.ReportError("Error", Tag, null, Tuple.Create("requestId", queryRequest.headers.requestId as object),Tuple.Create("errorMsg", gEx.Message as object), Tuple.Create("stackTrace", gEx.StackTrace as object));
            }
            catch (EvaluationFailedException evEx)
            {
                apiResponse = CreateErrorResponse(apiResponse, evEx, SolveMonitorErrorCode.UseSolveNotAllowed);
                QueryAPIPerformanceLogger.ReportError("Error", Tag, null, Tuple.Create("requestId", queryRequest.headers.requestId as object),Tuple.Create("errorMsg", evEx.Message as object), Tuple.Create("stackTrace", evEx.StackTrace as object));
            }
            catch (Exception ex)
            {
                // Unmapped exceptions produce a failed response with no error code set.
                apiResponse = CreateErrorResponse(apiResponse, ex);
                QueryAPIPerformanceLogger.ReportError("Error", Tag, null, Tuple.Create("requestId", queryRequest.headers.requestId as object),Tuple.Create("errorMsg", ex.Message as object), Tuple.Create("stackTrace", ex.StackTrace as object));
            }

            // Created when missing so driverTime can be written on both success and error paths.
            if (apiResponse.Response.Stats == null)
            {
                apiResponse.Response.Stats = new ExecutionStats();
            }
            // Includes time spent before any failure, so errors also report how long the call ran.
            apiResponse.Response.Stats.driverTime = driverTimeWatcher.ElapsedMilliseconds;
            apiResponse.Response.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);
            apiResponse.Response.RequestId = queryRequest.headers.requestId;

            // False when SetDefaults never returned, since queryOption is still null then.
            bool isCompressed = queryOption?.isCompressed ?? false;

            return CreateResponseJToken(apiResponse.Response, counters, isCompressed);
        }

        /// <summary>
        /// Converts each page's MinValue and MaxValue using the query's sort field as the key field
        /// name; a null collection is a no-op.
        /// </summary>
        private static void UpdatePageInfos(IReadOnlyCollection<PageInfoDataContract> pageInfos, QueryJsonOptions options, QueryParams query)
        {
            string pKFieldName = QueryParamsExtensions.ExtractSortField(query);

            foreach (var pageInfo in pageInfos ?? Enumerable.Empty<PageInfoDataContract>())
            {
                pageInfo.MinValue = ConvertRawValue(pageInfo.MinValue, options, query.Table, pKFieldName);
                pageInfo.MaxValue = ConvertRawValue(pageInfo.MaxValue, options, query.Table, pKFieldName);
            }
        }

        /// <summary>
        /// Returns the converted comparable value when extraction succeeds, otherwise the raw value
        /// unchanged.
        /// </summary>
        private static object ConvertRawValue(object rawValue, QueryJsonOptions searchOptions, string tableName, string pKFieldName)
        {
            if (ComparableValueExtensions.TryExtractComparableValue(rawValue, searchOptions, tableName,
                pKFieldName, out var convertedValue))
            {
                return convertedValue;
            }

            return rawValue;
        }

        /// <summary>
        /// Used only for the stop-continual-query reply, which carries success, request id and
        /// current time but no data or stats.
        /// </summary>
        private static QueryJsonResponse CreateClusterJsonResponse(QueryJsonRequest queryRequest, QueryParams query)
        {
            QueryJsonResponse response = new QueryJsonResponse()
            {
                Success = true,
                RequestId = queryRequest.headers.requestId,
                CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow)
            };
            return response;
        }

        /// <summary>
        /// Writes either JSON or CSV depending on FileFormat; the writer is opened before the
        /// switch, so any other format value writes nothing.
        /// </summary>
        private string CreateCsvFile(QueryResponse apiResponse, QueryParams query, QueryExportOptions exportOptions)
        {
            string csvFile = GetCsvFilePath(query, exportOptions);

            using (var stream = SecureStream.GetStreamWriter(csvFile, false))
            {
                switch (exportOptions.FileFormat)
                {
                    case "json":
                        WriteJson(apiResponse, stream);
                        break;
                    case "csv":
                        WriteCSV(apiResponse, query, stream);
                        break;
                }
            }

            //make sure that the requesting user has Modify access to csvFile
            GrantAccessToFile(csvFile, query.Upn);

            return csvFile;
        }

        private string GetCsvFilePath(QueryParams query, QueryExportOptions cbaExportOptions)
        {
            // With no name given, the default is the table name plus a local timestamp, e.g. table
            // Jobs gives Jobs_yyyy_MM_dd_HH_mm_ss with the digits filled in.
            string fileName = IsNullOrWhiteSpace(cbaExportOptions.FileName) ? $"{query.Table}_{DateTime.Now:yyyy_MM_dd_HH_mm_ss}" : cbaExportOptions.FileName;
            string filesDirPath = Path.GetTempPath();
            var filesDirInfo = Directory.CreateDirectory(filesDirPath);
            // ChangeExtension replaces any extension in the given name, e.g. "report.txt" with
            // format "csv" becomes "report.csv".
            string csvFile = Path.ChangeExtension(Path.Combine(filesDirPath, fileName), cbaExportOptions.FileFormat);
            // Rejects names such as "..\x" that would resolve outside the temp folder once the
            // full path is computed.
            EnsurePathInsideFolder(filesDirPath, csvFile);
            return csvFile;
        }

        /// <summary>
        /// Compares full paths case-insensitively; the trailing separator keeps a sibling such as
        /// "C:\Temp2\a.csv" from matching the folder "C:\Temp".
        /// </summary>
        private static void EnsurePathInsideFolder(string folderPath, string filePath)
        {
            string fullFolder = Path.GetFullPath(folderPath);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }

            string fullFile = Path.GetFullPath(filePath);
            if (!fullFile.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The export file name must refer to a file inside the export folder.");
            }
        }

        /// <summary>
        /// The header and every row use the same field list in query order, so columns line up with
        /// the header.
        /// </summary>
        private void WriteCSV(QueryResponse queryResponse, QueryParams query, StreamWriter streamWriter)
        {
            List<string> fieldsPath = query.Fields.Select(item => item.FieldName).ToList();

            streamWriter.WriteLine(_recordCsvProvider.GetCsvHeader(fieldsPath));

            foreach (var recordData in GetRecordData(queryResponse))
            {
                string row = _recordCsvProvider.GetCsvEntryForRecordData(fieldsPath, recordData);
                streamWriter.WriteLine(row);
            }
        }

        /// <summary>
        /// Materializes all records into one list and serializes it as a single JSON array, so the
        /// whole export is held in memory.
        /// </summary>
        private void WriteJson(QueryResponse queryResponse, StreamWriter streamWriter)
        {
            string rows = SerializeObject(GetRecordData(queryResponse).ToList());
            streamWriter.Write(rows);
        }

        /// <summary>
        /// Lazy iterator; when Total is zero or less, no data tokens are read at all.
        /// </summary>
        private IEnumerable<ZalriVioRecordData> GetRecordData(QueryResponse queryResponse)
        {
            var jsonResponse = queryResponse.Response;
            var dataTokens = jsonResponse.Total > 0 ? queryResponse.DataTokens : Enumerable.Empty<QueryDataToken>();
            foreach (var dataToken in dataTokens)
            {
                using (var stream = _queryProvider.ReadQueryResults(dataToken))
                {
                    // Reads Fixed32 length-prefixed protobuf records until the deserializer
                    // returns null at end of stream.
                    for (var recordData = Serializer.DeserializeWithLengthPrefix<ZalriVioRecordData>(
                            stream, PrefixStyle.Fixed32);
                            recordData != null;
                            recordData = Serializer.DeserializeWithLengthPrefix<ZalriVioRecordData>(
                            stream, PrefixStyle.Fixed32))
                    {
                        yield return recordData;
                    }
                }

                // Runs after that token's stream is disposed, and only if the caller enumerates
                // past its last record; both writers enumerate fully.
                _queryProvider.ClearQueryResults(dataToken);
            }
        }

        /// <summary>
        /// Adds an Allow rule granting Modify to the named account on the export file.
        /// </summary>
        private static void GrantAccessToFile(string filename, string accountName)
        {
            //add modify access to file for the user requested for the op
            try
            {
                FileSecurity fSecurity = File.GetAccessControl(filename);
                var rule = new FileSystemAccessRule(new NTAccount(accountName), FileSystemRights.Modify, AccessControlType.Allow);
                fSecurity.AddAccessRule(rule);
                File.SetAccessControl(filename, fSecurity);
            }
            catch
            {
                //No our code do not want to enforce it forcing everything to fail
            }
        }

        /// <summary>
        /// Forwards the cache refresh for the given user to the direct query provider.
        /// </summary>
        public void TryRefreshCache(PrincipleContext user)
        {
            _queryProvider.TryRefreshCache(user);
        }

        /// <summary>
        /// Logs the exception and marks the response failed, creating Response if it is null; Error
        /// holds the message, a CRLF and the stack trace.
        /// </summary>
        protected QueryResponse CreateErrorResponse(QueryResponse res, Exception exp)
        {
            _log.Error("Error processing web query request.", exp);
            if (res.Response == null)
            {
                res.Response = new QueryJsonResponse();
            }
            res.Response.Success = false;
            res.Response.Error = exp.Message + "\r\n" + exp.StackTrace;
            return res;
        }

        /// <summary>
        /// Same as the two-argument overload, then stores the code as its integer value in
        /// ErrorCode.
        /// </summary>
        protected QueryResponse CreateErrorResponse(QueryResponse res, Exception exp, SolveMonitorErrorCode errorCode)
        {
            res = CreateErrorResponse(res, exp);
            res.Response.ErrorCode = Convert.ToInt32(errorCode);
            return res;
        }
    }
}
