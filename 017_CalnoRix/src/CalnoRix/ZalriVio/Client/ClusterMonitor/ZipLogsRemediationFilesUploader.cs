/*
 * Uploads a zipped log file to a remote uploader service and reports every step through a logger
 * and a reports manager. Init must run first, because it stores the request, reports manager,
 * node, organization id and JWT token, and builds the HttpClient used for the IsAlive check.
 * UploadZipByREST checks that the service is alive and then runs a chain of calls. UploadZipFile
 * calls TryUploadZipFileAsync, then UploadFileAsync (which checks the file exists), then
 * ReadAndUploadFileAsync (the retry loop), then TryUploadFileAsync, and finally
 * InvokeUploadServiceAsync, which hands the open stream to the injected uploader client. Below the
 * top level, failures are mostly turned into HttpResponseMessage status codes, and
 * TryUploadZipFileAsync turns a final non-success response into an exception. _file, set per
 * upload, appears in every report text.
 */
using libSecureStream;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation;
using CalnoRix.Common;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.DataContracts.Inventory;
using CalnoRix.ZalriVio.MasterService.Messages;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Holds per-upload state in instance fields set by Init and UploadZipFile, so one instance
    /// serves one request at a time; it owns the HttpClient and releases it in Dispose.
    /// </summary>
    internal class ZipLogsRemediationFilesUploader : IRemediationZipFilesUploader, IDisposable
    {
        /// <summary>
        /// Serializes the body of Dispose(bool) so the HttpClient is disposed and nulled under one
        /// lock.
        /// </summary>
        private readonly object _lock = new object();
        private bool disposedValue;

        /// <summary>
        /// _logger is static, so each construction replaces the logger seen by every instance.
        /// </summary>
        public ZipLogsRemediationFilesUploader(IRemediationUploaderClient uploaderClient, ILog logger)
        {
            _logger = logger;
            _uploaderClient = uploaderClient;
        }

        public LogLevelRequest Request { get; set; }

        public void Init(IRemediationZipFileUploadParameters parameters)
        {
            Request = parameters.Request;
            _reportsManager = parameters.ReportsManager;
            _localNode = parameters.LocalNode;
            _organizationId = parameters.OrganizationId;
            _jwtToken = parameters.JwtToken;
            _httpClient = CustomHttpClientFactory.CreateClient();
            // This timeout applies to requests sent through _httpClient, which in this class are
            // only the IsAlive checks.
            _httpClient.Timeout = TimeSpan.FromSeconds(uploadTimeOutInSecs);
            _remediationUploaderUrl = Request.RemediationUploaderUrl;
            _remediationUploaderIsAliveUrl = Request.RemediationUploaderUrl.Replace(@"/Upload", "/IsAlive");
            _encryptedRequestId = Request.EncryptedRequestId;
        }

        /// <summary>
        /// Retry timing used by ReadAndUploadFileAsync: the wait after failed try n is min(2000 *
        /// n, 10000) ms. With three attempts this gives 2000, 4000 and 6000 ms, so the 10000 ms cap
        /// is not reached.
        /// </summary>
        internal const int baseRetryDelayInMilliseconds = 2000;
        internal const int maxRetryDelayInMilliseconds = 10000;
        internal const int maxRetryAttempts = 3;
        internal const int retryJitterInSecs = 60;
        internal const int uploadTimeOutInSecs = 20;
        /// <summary>
        /// Status codes passed as constMessage to the reports manager, so the receiver can tell
        /// each outcome apart.
        /// </summary>
        internal const string constZipLogsSuccessfulErrorMessage = "ZipLogsSuccessful";
        internal const string constFailureToZipLogsErrorMessage = "FailureToZipLogs";
        internal const string constFileDeleteSuccessful = "FileDeleteSuccessful";
        internal const string constFailureToDeleteAfterZipLogsErrorMessage = "FailureToDeleteAfterZipLogs";
        internal const string constZipLogsWasCancelledMessage = "ZipLogsWasCancelled";
        internal const string constUploadZipFileSuccessful = "UploadZipFileSuccessful";
        internal const string constFailureToUploadZipFile = "FailureToUploadZipFile";
        internal const string constZipFileStartUpload = "ZipFileStartUpload";
        internal const string constRemediationUploaderServiceIsNotAlive = "RemediationUploaderServiceIsNotAlive";
        internal const int chunkSize = 4096;
        internal const long maxFileSizeInBytes = 50 * 1024 * 1024; //50 MB

        private static ILog _logger = null;
        private HttpClient _httpClient = null;
        private IRemediationUploaderClient _uploaderClient = null;
        private MonitorRemediationReportsManager _reportsManager = null;
        private string _file = null;
        private global::ZalriVio.ClusterMonitor.Shared.DataStructure.LocalClusterNode _localNode = null;
        private string _remediationUploaderUrl = null;
        private string _organizationId = null;
        private string _jwtToken = null;
        private string _encryptedRequestId = null;
        private string _remediationUploaderIsAliveUrl = null;

        /// <summary>
        /// Synchronous entry point: it blocks on the IsAlive check with .Result and on the upload
        /// through TaskUtils.GetResult. An empty path throws ArgumentNullException, and a failed
        /// IsAlive check throws RemediationUploaderException before any file is opened. cts must be
        /// non-null because its Token is read.
        /// </summary>
        public bool UploadZipByREST(string zippedFile, CancellationTokenSource cts)
        {
            if (zippedFile.IsNullOrEmpty())
            {
                throw new ArgumentNullException($"Parameter value {nameof(zippedFile)} cannot be null or empty");
            }

            if (!IsRemediationUploaderServiceAlive().Result)
            {
                throw new RemediationUploaderException($"The upload service at url '{_remediationUploaderIsAliveUrl}' cannot be contacted. Action aborted...");
            }

            return TaskUtils.GetResult(UploadZipFile(cts.Token, zippedFile));
        }

        /// <summary>
        /// Records the file for report texts before anything else, so that errors logged further
        /// down name it. Cancellation is checked once before the upload starts. Exceptions from
        /// TryUploadZipFileAsync are not caught here and reach the caller.
        /// </summary>
        internal async Task<bool> UploadZipFile(CancellationToken cancellationToken, string fileToUpload)
        {
            _file = fileToUpload;

            cancellationToken.ThrowIfCancellationRequested();

            var success = await TryUploadZipFileAsync(fileToUpload, cancellationToken);

            if (!success)
            {
                var reason = "\"The upload operation failed\"";
                var logMessage = "function=UploadZipFile error=" + reason;
                this.LogError(logMessage, "ZipFile upload failure", reason, constFailureToUploadZipFile);
            }
            else
            {
                this.LogStatus("function=UploadZipFile", $"ZipFile '{fileToUpload}' upload was successful", constUploadZipFileSuccessful);
            }

            return success;
        }

        /// <summary>
        /// Returns true only when the final response is successful. Otherwise it throws a plain
        /// Exception whose message is the ReasonPhrase, for example the "maximum try attempts
        /// reached" text built by ReadAndUploadFileAsync.
        /// </summary>
        private async Task<bool> TryUploadZipFileAsync(string file, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = null;
            var stopWatch = Stopwatch.StartNew();

            response = await UploadFileAsync(file, cancellationToken);
            stopWatch.Stop();

            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.ReasonPhrase);
            }

            // dumpLogs: true makes this success go to the reports manager as well as the log.
            this.LogStatus("function=TryUploadZipFileAsync", $"message=\"file '{file}' upload OK\" elapsedTotalSeconds={stopWatch.Elapsed.TotalSeconds}", constUploadZipFileSuccessful, dumpLogs: true);

            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Makes up to three attempts. tryCount++ &lt; 3 passes for 1, 2 and 3, and the failing
        /// check still increments, so after three failures tryCount is 4 and the final message
        /// reports try number=4. Each attempt waits 1 s, checks cancellation, opens the file anew
        /// so the stream starts at position 0, and uploads. A success returns at once. A failure,
        /// whether a non-success response or a caught exception, leads to an IsAlive probe that
        /// only logs and then a growing delay. The minimum waiting over three failures is 3 s plus
        /// 12 s, or 15 s.
        /// </summary>
        private async Task<HttpResponseMessage> ReadAndUploadFileAsync(string file, CancellationToken cancellationToken)
        {
            string reason = null;
            string logMessage = null;
            var isOutofRetries = false;
            var tryCount = 0;
            HttpResponseMessage result = null;

            while (tryCount++ < maxRetryAttempts)
            {
                await Task.Delay(TimeSpan.FromSeconds(1));

                // This check sits outside the try, so cancellation ends the loop with
                // OperationCanceledException instead of being logged as an upload failure.
                cancellationToken.ThrowIfCancellationRequested();

                try
                {
                    // Catches errors from opening the file as well as from the upload, logs them,
                    // and lets the loop continue to the next attempt.
                    try
                    {
                        using (FileStream stream = SecureStream.GetFileStream(file, FileMode.Open))
                        {
                            var stopWatch = Stopwatch.StartNew();
                            result = await TryUploadFileAsync(stream, file, cancellationToken);

                            if (result.IsSuccessStatusCode)
                            {
                                // Setting this before return keeps the finally block from probing
                                // IsAlive and delaying after a success.
                                isOutofRetries = true;
                                this.LogStatus("function=ReadAndUploadFileAsync", $"message=\"file '{file}' upload completed on try number={tryCount}  ElapsedMilliseconds= {stopWatch.ElapsedMilliseconds}\"", constUploadZipFileSuccessful);
                                return result;
                            }

                            stopWatch = null;
                        }
                    }
                    catch (Exception exception)
                    {
                        reason = $"\"failed to upload file '{file}'\". Exception: {exception.Message}";
                        logMessage = $"function=ReadAndUploadFileAsync error={reason}";
                        this.LogError(logMessage, "ZipFile upload failure", reason, constFailureToUploadZipFile);
                    }
                }
                finally
                {
                    if (isOutofRetries == false)
                    {
                        // The IsAlive result only adds a report; the loop keeps retrying even when
                        // the service answers as not alive.
                        if (!IsRemediationUploaderServiceAlive().Result)
                        {
                            reason = "\"The service is not alive\"";
                            logMessage = "function=VerifyIsAlive error=" + reason;

                            this.LogError(logMessage, "Remediation Upload Service is not alive", reason, constRemediationUploaderServiceIsNotAlive);
                        }

                        // The token is passed to this delay, so cancellation during the back-off
                        // throws out of the loop.
                        await Task.Delay(Math.Min(baseRetryDelayInMilliseconds * tryCount, maxRetryDelayInMilliseconds), cancellationToken);
                    }
                }
            }

            var reasonMessage = $"\"failed to upload file '{file}', on try number={tryCount}, maximum try attempts reached\"";
            var logMessageForLog = $"function=ReadAndUploadFileAsync error={reasonMessage}";
            this.LogError(logMessageForLog, "ZipFile upload failure", reasonMessage, constFailureToUploadZipFile);

            // The synthesized 500 carries the reason in ReasonPhrase, which TryUploadZipFileAsync
            // uses as its exception message.
            return new HttpResponseMessage(HttpStatusCode.InternalServerError)
            {
                ReasonPhrase = reasonMessage
            };
        }

        /// <summary>
        /// Runs InvokeUploadServiceAsync on the thread pool and blocks on .Result, so exceptions
        /// from the client arrive wrapped in AggregateException, which is why that catch comes
        /// first. The other catches handle exceptions raised directly in this method, such as
        /// parsing the error body. The mapping is: AggregateException and other exceptions give
        /// 500, OperationCanceledException gives 204 with the cancelled code, and
        /// InvalidOperationException gives 400. Every failure is logged and reported before the
        /// response is returned.
        /// </summary>
        public async Task<HttpResponseMessage> TryUploadFileAsync(FileStream fileStream, string file,
            CancellationToken cancellationToken)
        {
            HttpResponseMessage response = null;
            try
            {
                response = Task.Run(() => InvokeUploadServiceAsync(fileStream, file, cancellationToken), cancellationToken).Result;
                if (!response.IsSuccessStatusCode)
                {
                    // The error body is expected to be RemediationUploadResult JSON. A non-JSON
                    // body makes the parse throw, and a body of "null" makes the next line throw;
                    // both fall to the general catch and give 500.
                    var remediationUploadResult =
                        JsonConvert.DeserializeObject<RemediationUploadResult>(await response.Content
                            .ReadAsStringAsync());
                    var reason =
                        $"\"The upload operation failed. ReasonPhrase: {response.ReasonPhrase} Error: {remediationUploadResult.Error}\"";
                    var logMessage = $"function=TryUploadFileAsync error={reason}";
                    this.LogError(logMessage, "ZipFile upload failure", reason, constFailureToUploadZipFile);
                }
            }
            catch (AggregateException exception)
            {
                var exLogMessage = AggregateExceptionsErrMessages(
                    $"upload operation failed for file '{file}'", exception);
                var reason =
                    $"\"The upload operation failed for file '{file}'. Exception: {exception.Message}\"";
                var logMessage = $"function=TryUploadFileAsync errors={exLogMessage}";
                var logFriendlyReason = $"ZipFile upload failure";

                response = ResponseWithMessage(HttpStatusCode.InternalServerError, logFriendlyReason, reason,
                    logMessage, constFailureToUploadZipFile);
            }
            catch (OperationCanceledException exception)
            {
                var reason = $"\"The operation has been canceled for file '{file}'\". Exception: {exception.Message}";
                var logMessage = "function=TryUploadFileAsync error=" + reason;
                var logFriendlyReason = $"ZipFile upload failure";

                response = ResponseWithMessage(HttpStatusCode.NoContent, logFriendlyReason, reason, logMessage,
                    constZipLogsWasCancelledMessage);
            }
            catch (InvalidOperationException exception)
            {
                var reason =
                    $"\"The upload operation failed for file '{file}'. Exception: {exception.Message}\"";
                var logMessage = $"function=TryUploadFileAsync error={reason}";
                var logFriendlyReason = $"ZipFile upload failure";

                response = ResponseWithMessage(HttpStatusCode.BadRequest, logFriendlyReason, reason, logMessage,
                    constFailureToUploadZipFile);
            }
            catch (Exception exception)
            {
                var reason =
                    $"\"The upload operation failed for file '{file}'. Exception: {exception.Message}\"";
                var logMessage = $"function=TryUploadFileAsync error={reason}";
                var logFriendlyReason = $"ZipFile upload failure";

                response = ResponseWithMessage(HttpStatusCode.InternalServerError, logFriendlyReason, reason,
                    logMessage, constFailureToUploadZipFile);
            }

            return await Task.FromResult(response);
        }

        /// <summary>
        /// Appends one line per inner exception, numbered from 1. For example, two inner exceptions
        /// "a" and "b" produce message, then "Exception[1]: a" and "Exception[2]: b", each on its
        /// own line.
        /// </summary>
        private string AggregateExceptionsErrMessages(string message, AggregateException ex)
        {
            var exIndex = 0;
            var stringBuilder = new StringBuilder(message);

            foreach (var innerException in ex.InnerExceptions)
            {
                exIndex++;
                var logMessage = $@"""Exception[{exIndex}]: {innerException.Message}""";
                stringBuilder.Append($"\n{logMessage}");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Combines building the failure response with logging and reporting, so each catch in
        /// TryUploadFileAsync returns a response whose ReasonPhrase matches the reported reason.
        /// </summary>
        private HttpResponseMessage ResponseWithMessage(HttpStatusCode statusCode, string logReason, string reason, string logMessage,
            string constMessage)
        {
            var response = new HttpResponseMessage(statusCode) { ReasonPhrase = reason };
            LogError(logMessage, logReason, reason, constMessage);
            return response;
        }

        /// <summary>
        /// The stream belongs to the using block in ReadAndUploadFileAsync and is disposed after
        /// this method returns, so the client must finish reading it within the awaited call.
        /// </summary>
        private async Task<HttpResponseMessage> InvokeUploadServiceAsync(FileStream fileStream, string file, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = null;
            IInvokeUploadServiceParameters parameters = new InvokeUploadServiceParameters(Request,
                _remediationUploaderUrl,
                fileStream,
                file,
                _jwtToken,
                _organizationId,
                cancellationToken);

            response = await _uploaderClient.InvokeUploadService(parameters);
            await LogUploadResultAsync("function=InvokeUploadService", file, response);

            return response;
        }

        /// <summary>
        /// A non-success status is reported with its ReasonPhrase. For a success status the body is
        /// parsed, and its IsSuccess flag decides between a success and a failure report. A body
        /// that parses to null produces no log at all. The response itself is returned unchanged,
        /// so a 2xx with IsSuccess false still counts as success to the callers.
        /// </summary>
        private async Task LogUploadResultAsync(string logMessage, string file, HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                LogError(logMessage, $"RequestId ={Request?.RequestId} DONE, file '{file}'  upload to S3 FAILED!", $"Reason={response.ReasonPhrase}", constFailureToUploadZipFile);
                return;
            }

            var uploadResult = JsonConvert.DeserializeObject<RemediationUploadResult>(await response.Content.ReadAsStringAsync());
            if (uploadResult != null)
            {
                if (uploadResult.IsSuccess)
                {
                    LogStatus(logMessage, $"RequestId ={Request?.RequestId} DONE, file '{uploadResult?.UploadedFileName}' uploaded to S3 OK!", constUploadZipFileSuccessful, dumpLogs: true);
                }
                else
                {
                    LogError(logMessage, $"RequestId ={Request?.RequestId} DONE, file '{uploadResult?.UploadedFileName}'  upload to S3 FAILED!", uploadResult?.Error, constFailureToUploadZipFile);
                }
            }
        }

        /// <summary>
        /// A missing file gives a 500 whose reason is put in Content, not ReasonPhrase.
        /// TryUploadZipFileAsync then throws with the response's ReasonPhrase, not this text.
        /// </summary>
        private async Task<HttpResponseMessage> UploadFileAsync(string file, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            this.LogStatus("function=UploadFileAsync", $"message=\"Trying to upload file '{file}'\"", constZipFileStartUpload);

            if (!File.Exists(file))
            {
                var reason = $"\"message=\"Cannot upload '{file}': file not found\"";
                var logMessage = "function=UploadFileAsync error=" + reason;
                LogError(logMessage, "ZipFile upload failure", reason, constFailureToUploadZipFile);
                return new HttpResponseMessage(HttpStatusCode.InternalServerError) { Content = new StringContent(reason) };
            }

            return await ReadAndUploadFileAsync(file, cancellationToken);
        }

        /// <summary>
        /// Sends a GET with the JWT as a Bearer token and returns true only for a success status.
        /// Any exception, including the 20 s timeout set in Init, is logged and returns false.
        /// </summary>
        private async Task<bool> IsRemediationUploaderServiceAlive()
        {
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, _remediationUploaderIsAliveUrl))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _jwtToken);
                    var response = await _httpClient.SendAsync(request);
                    _logger?.Debug($"RequestId={Request?.RequestId} function=VerifyIsAlive message=\"Response status code: {response.StatusCode}\"");
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception ex)
            {
                _logger?.Error($"RequestId={Request?.RequestId} function=VerifyIsAlive error=\"The service is not alive. Exception: {ex.Message}\"");
                return false;
            }
        }

        /// <summary>
        /// Writes the error log line and sends a "ChangeLogLevel FAILED" report that names _file.
        /// When a reports manager is set, Request must be non-null because its members are read
        /// without a null check.
        /// </summary>
        private void LogError(string logMessage, string logReason, string reason, string constMessage)
        {
            _logger?.Error($"RequestId={Request?.RequestId} {logMessage}");
            _reportsManager?.SendReport(Request.RequestId, Request.MonitorRequestType,
                Request.TargetMonitorFullComputerName, _localNode, constMessage,
                "ChangeLogLevel FAILED", $"{logReason} for file \"{_file}\". Exception: {reason}");
        }

        /// <summary>
        /// The status line is written at Error level too. A report is sent only when dumpLogs is
        /// true, and it carries the reason in the status text with a null details argument.
        /// </summary>
        private void LogStatus(string logMessage, string logReason, string constMessage, bool dumpLogs = false)
        {
            _logger?.Error($"RequestId={Request?.RequestId} {logMessage}");
            if (dumpLogs)
            {
                _reportsManager?.SendReport(Request.RequestId,
                    Request.MonitorRequestType,
                    Request.TargetMonitorFullComputerName,
                    _localNode,
                    constMessage,
                    $"ChangeLogLevel SUCCESS {logReason} for file \"{_file}\". ",
                    null
                );
            }
        }

        #region IDisposable

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, the HttpClient is disposed and nulled. From the finalizer only the
        /// disposed flag is set. The flag makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                lock (_lock)
                {
                    if (disposing)
                    {
                        _httpClient?.Dispose();
                        _httpClient = null;
                    }

                    disposedValue = true;
                }
            }
        }

        ~ZipLogsRemediationFilesUploader()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }
        #endregion
    }
}
