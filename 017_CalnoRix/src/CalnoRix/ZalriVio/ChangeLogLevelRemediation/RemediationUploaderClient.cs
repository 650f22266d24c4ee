/*
 * Uploads a zipped file to a remediation upload service over HTTP, with retries and reports on
 * each outcome. Init must run first: it resolves the upload URL, derives a health-check URL from
 * it and creates the HTTP client. UploadZipByREST checks that health URL, then calls
 * UploadZipFile, which passes through UploadFileAsync and the retry loop in ReadAndUploadFileAsync
 * down to TryUploadFileAsync. Outcomes are logged with the request id and sent through the reports
 * manager along with node details. The request id, JWT token and current file name sit in fields
 * that all these methods share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;
using System.Threading;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Common;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation
{
    internal partial class RemediationUploaderClient : IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool) so that a second Dispose call does nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Static but assigned in every constructor, so all instances log through the logger passed
        /// to the most recently built instance.
        /// </summary>
        private static log4net.ILog _log;
        private HttpClient _httpClient;
        /// <summary>
        /// Set by UploadZipFile and read by both report helpers, so reports name the file being
        /// uploaded.
        /// </summary>
        private string _file;
        private string _orgId;
        private string _jwtToken;
        private string _remediationUploadUrl;

        /// <summary>
        /// Derived in Init from the upload URL; VerifyIsAlive sends its GET here.
        /// </summary>
        private string _remediationUploadHealthUrl;
        /// <summary>
        /// Only taken by Dispose(bool).
        /// </summary>
        private readonly object _lock = new object();
        private string _requestId;
        /// <summary>
        /// Filled through the out argument of TryGetValue, or by the fallback in Init.
        /// </summary>
        private string _uploadUrl;

        /// <summary>
        /// Only stores the parameters and logger; no HTTP client exists until Init runs.
        /// </summary>
        public RemediationUploaderClient(IRemediationUploaderClient parameters, log4net.ILog log)
        {
            _log = log;
            Parameters = parameters;
        }

        public LogLevelRequest Request { get => _request; set => _request = value; }

        public void Init(IRemediationZipFileUploadParameters zipFileUploadParameters, LocalClusterNode node)
        {
            // Requivalent to RequestToMonitor.RequestId
            _requestId = ((RequestToMonitor)zipFileUploadParameters.Request)?.RequestId;
            // Every step of the chain is null-conditional, so a missing session, context or org
            // info falls through to the fallback branch instead of throwing.
            ZalriVioSession session = ZalriVioSession.Current;
            if (session?.OrganizationContext?.OrgInfo?.ServicesUrl!=null &&
                session.OrganizationContext.OrgInfo.ServicesUrl.TryGetValue("RemediationLogUploaderK8sService", out _uploadUrl))
            {
                _log?.Debug($"function=Init retrieved RemediationLogUploaderK8sService from service discovery: {_uploadUrl}");
            }
            else
            {
                _log?.Error($"function=Init failed to get RemediationLogUploaderK8sService from service discovery");
                // Fallback URL taken from the request itself; if Request is null the ?. gives a
                // null URL, and a request of another type fails the cast.
                _uploadUrl = ((UploadRequest)zipFileUploadParameters.Request)?.RemediationUploaderUrl;
            }

            // The encrypted id is registered with RequestIdMapper only when both the plain and the
            // encrypted request ids are non-empty.
            if (!string.IsNullOrEmpty(_requestId))
            {
                var encryptedRequestId = ((UploadRequest)zipFileUploadParameters.Request)?.EncryptedRequestId;
                if (string.IsNullOrEmpty(encryptedRequestId) == false)
                {
                    RequestIdMapper.Register(_requestId, encryptedRequestId);
                }
            }

            ReportsManager              = zipFileUploadParameters.ReportsManager;
            Node                        = node;
            _orgId                      = zipFileUploadParameters.OrganizationId;
            _jwtToken                   = zipFileUploadParameters.JwtToken;
            _httpClient                 = CustomHttpClientFactory.CreateClient();
            // This timeout holds for every request sent through this client, the VerifyIsAlive
            // probe included.
            _httpClient.Timeout         = TimeSpan.FromSeconds(RemediationZipFilesUploaderConfig.TIMEOUT_ISHEALTHY_IN_SECONDS);
            _remediationUploadUrl       = _uploadUrl;
            _remediationUploadHealthUrl = _remediationUploadUrl?.Replace("/Upload", "/IsAlive");
        }

        /// <summary>
        /// Blocking entry point; cts must not be null because its Token is read.
        /// </summary>
        public bool UploadZipByREST(string zippedFile, CancellationTokenSource cts)
        {
            if (zippedFile.IsNullOrEmpty())
            {
                throw new ArgumentNullException($"Parameter value {nameof(zippedFile)} cannot be null or empty");
            }

            // Blocks on the health probe and aborts with an exception before any upload is tried
            // if the service does not answer with a success status.
            if (!VerifyIsAlive().Result)
            {
                throw new RemediationUploaderException($"The upload service at url '{_remediationUploadHealthUrl}' cannot be contacted. Action aborted...");
            }

            // Waits synchronously for the async upload and returns its bool.
            return TaskUtils.GetResult<bool>( UploadZipFile(cts.Token, zippedFile) );
        }

        internal async Task<bool> UploadZipFile(CancellationToken cancellationToken, string file)
        {
            // Stored before anything is reported so that every later report names this file.
            _file = file;
            cancellationToken.ThrowIfCancellationRequested();
            // TryUploadZipFileAsync either returns true or throws, so its exceptions propagate out
            // of this method to the caller.
            var uploadResult = await TryUploadZipFileAsync(file, cancellationToken);
            if (!uploadResult)
            {
                const string error = "\"The upload operation failed\"";
                var errorLog = $"function=UploadZipFile error={error}";
                LogAndSendError(errorLog, "ZipFile upload failure", error, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
            }
            else
            {
                LogAndReport("function=UploadZipFile", $"ZipFile \'{file}\' upload was successful", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_SUCCESS);
            }

            return uploadResult;
        }

        private async Task<bool> TryUploadZipFileAsync(string filename, CancellationToken cancellationToken)
        {
            // Times the whole upload, including every retry and delay inside
            // ReadAndUploadFileAsync.
            System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
            var response = await UploadFileAsync(filename, cancellationToken);
            stopwatch.Stop();
            if (!response.IsSuccessStatusCode)
            {
                // Any non-success response, including the synthetic 500s built for a missing file
                // or for exhausted retries, becomes an Exception carrying the reason phrase; for
                // the missing-file case that is the default phrase of status 500.
                throw new Exception(response.ReasonPhrase);
            }
            // The final true argument is what makes this success go out as a report and not only
            // to the log.
            LogAndReport("function=TryUploadZipFileAsync", $"message=\"file \'{filename}\' upload OK\" elapsedTotalSeconds={stopwatch.Elapsed.TotalSeconds}", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_SUCCESS, true);
            return response.IsSuccessStatusCode;
        }

        private async Task<HttpResponseMessage> UploadFileAsync(string file, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            LogAndReport("function=UploadFileAsync", $"message=\"Trying to upload file '{file}'\"", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_START);
            // A missing file is reported and answered with a locally built 500 response, without
            // any network call.
            if (!File.Exists(file))
            {
                var error = $"\"message=\"Cannot upload '{file}': file not found\"";
                var errorLog = $"function=UploadFileAsync error={error}";
                LogAndSendError(errorLog, "ZipFile upload failure", error, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
                var responseMessage = new HttpResponseMessage(HttpStatusCode.InternalServerError) { Content = new StringContent(error) };
                return responseMessage;
            }
            else
            {
                return await ReadAndUploadFileAsync(file, cancellationToken);
            }
        }

        private async Task<HttpResponseMessage> ReadAndUploadFileAsync(string file, CancellationToken cancellationToken)
        {
            string errorSummary = null;
            string errors = null;
            bool hasUploaded = false;
            int i = 0;
            HttpResponseMessage responseMessage = null;
            // i is incremented in the test itself, so attempts are numbered 1 to MAX_TRIES; with
            // MAX_TRIES of 3 the body runs for i = 1, 2, 3 and the loop exits with i = 4, the
            // value the final message reports.
            while (i++ < RemediationZipFilesUploaderConfig.MAX_TRIES)
            {
                // A one-second pause comes before every attempt, the first one included.
                await Task.Delay(TimeSpan.FromSeconds(1));
                // This check sits outside the try blocks, so a cancellation seen here ends the
                // loop with an exception and is not logged as an upload failure.
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    try
                    {
                        // The file is reopened on each attempt, so every try reads it from the
                        // start, and the stream is disposed when the attempt ends.
                        using (FileStream fileStream = libSecureStream.SecureStream.GetFileStream(file, FileMode.Open))
                        {
                            var sw = System.Diagnostics.Stopwatch.StartNew();
                            responseMessage = await TryUploadFileAsync(fileStream, file, cancellationToken);

                            if (responseMessage.IsSuccessStatusCode)
                            {
                                hasUploaded = true;
                                LogAndReport("function=ReadAndUploadFileAsync", $"message=\"file \'{file}\' upload completed on try number={i}  ElapsedMilliseconds= {sw.ElapsedMilliseconds}\"", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_SUCCESS);

                                // Returning from inside the try still runs the finally block, but
                                // hasUploaded is already true, so neither the health probe nor the
                                // delay happens.
                                return responseMessage;
                            }
                            sw = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        errorSummary = $"\"failed to upload file '{file}'\". Exception: {ex.Message}";
                        errors = $"function=ReadAndUploadFileAsync error={errorSummary}";
                        LogAndSendError(errors, "ZipFile upload failure", errorSummary, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
                    }
                }
                finally
                {
                    // After each failed attempt the service health is probed, only for reporting,
                    // and the loop then backs off.
                    if (!hasUploaded)
                    {
                        if (!VerifyIsAlive().Result)
                        {
                            errorSummary = "\"The service is not alive\"";
                            errors       = $"function=VerifyIsAlive error={errorSummary}";
                            LogAndSendError(errors, "Remediation Upload Service is not alive", errorSummary, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOADER_SERVICE_DOWN);
                        }
                        // Backoff grows linearly and is capped: with a delay of 1000 ms and a cap
                        // of 5000 ms, attempt 3 waits 3000 ms and attempt 7 waits 5000 ms. The
                        // token makes the wait throw if cancellation comes during it.
                        await Task.Delay(Math.Min((RemediationZipFilesUploaderConfig.MILLISECONDS_DELAY * i), RemediationZipFilesUploaderConfig.MAX_DELAY), cancellationToken);
                    }
                }
            }
            errorSummary = $"\"failed to upload file '{file}', on try number={i}, maximum try attempts reached\"";
            errors = $"function=ReadAndUploadFileAsync error={errorSummary}";
            LogAndSendError(errors, "ZipFile upload failure", errorSummary, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
            // The summary becomes the reason phrase, which TryUploadZipFileAsync turns into its
            // exception message.
            return new HttpResponseMessage(HttpStatusCode.InternalServerError) { ReasonPhrase = errorSummary };
        }

        public async Task<HttpResponseMessage> TryUploadFileAsync(FileStream fileStream, string file, CancellationToken cancellationToken)
        {
            HttpResponseMessage uploadResult = null;
            try
            {
                // Runs UploadFileStreamAsync on the thread pool and blocks on Result, so faults
                // from that task arrive wrapped in an AggregateException and are handled by the
                // first catch.
                uploadResult = Task.Run(() => UploadFileStreamAsync(fileStream, file, cancellationToken), cancellationToken).Result;
                if (uploadResult == null || !uploadResult.IsSuccessStatusCode)
                {
                    // The error body is parsed as a RemediationUploadResult so that its Error text
                    // can be added to the log and report.
                    var fileUploadResult = JsonConvert.DeserializeObject<RemediationUploadResult>(await uploadResult.Content?.ReadAsStringAsync());
                    var uploadErrorSummary = $"\"The upload operation failed. ReasonPhrase: {uploadResult.ReasonPhrase} Error: {fileUploadResult?.Error}\"";
                    var uploadErrors = $"function=TryUploadFileAsync error={uploadErrorSummary}";
                    LogAndSendError(uploadErrors, "ZipFile upload failure", uploadErrorSummary, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
                    await Task.FromResult(uploadResult);
                }
            }
            catch (AggregateException ex)
            {
                // Builds one text holding every inner exception message, see
                // AggregatedErrorsToString.
                var errors = AggregatedErrorsToString($"upload operation failed for file '{file}'", ex);
                var errorSummary = $"\"The upload operation failed for file '{file}'. Exception: {ex.Message}\"";
                var uploadErrors = $"function=TryUploadFileAsync errors={errors}";
                var error = "ZipFile upload failure";
                uploadResult = CreateAndLogResponseMessage(HttpStatusCode.InternalServerError, error, errorSummary, uploadErrors, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
            }
            catch (OperationCanceledException ex)
            {
                var errorSummary = $"\"The operation has been canceled for file '{file}'\". Exception: {ex.Message}";
                var uploadErrors = $"function=TryUploadFileAsync error={errorSummary}";
                var error = "ZipFile upload failure";
                // Cancellation is mapped to 204 NoContent, which lies in the 2xx range, so
                // IsSuccessStatusCode is true for this response in ReadAndUploadFileAsync.
                uploadResult = CreateAndLogResponseMessage(HttpStatusCode.NoContent, error, errorSummary, uploadErrors, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_CANCELLED);
            }
            catch (InvalidOperationException ex)
            {
                var errorSummary = $"\"The upload operation failed for file '{file}'. Exception: {ex.Message}\"";
                var uploadErrors = $"function=TryUploadFileAsync error={errorSummary}";
                var error = "ZipFile upload failure";
                // InvalidOperationException is answered with 400 rather than 500.
                uploadResult = CreateAndLogResponseMessage(HttpStatusCode.BadRequest, error, errorSummary, uploadErrors, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
            }
            catch (Exception ex)
            {
                var errorSummary = $"\"The upload operation failed for file '{file}'. Exception: {ex.Message}\"";
                var uploadErrors = $"function=TryUploadFileAsync error={errorSummary}";
                var error = "ZipFile upload failure";
                uploadResult = CreateAndLogResponseMessage(HttpStatusCode.InternalServerError, error, errorSummary, uploadErrors, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
            }

            return await Task.FromResult(uploadResult);
        }

        /// <summary>
        /// Appends each inner message on its own line with a 1-based index: statement "x" and inner
        /// messages "a" and "b" give x, then "Exception[1]: a", then "Exception[2]: b".
        /// </summary>
        private string AggregatedErrorsToString(string statement, AggregateException ex)
        {
            int counter = 0;
            string reason = statement;
            foreach (Exception innerexception in ex.InnerExceptions)
            {
                counter++;
                string error = $"\"Exception[{counter}]: {innerexception.Message}\"";
                reason += $"\n{error}";
            }
            return reason;
        }

        /// <summary>
        /// Reports the error, then returns a response of the given status whose reason phrase is
        /// the summary, so callers can read the cause from it.
        /// </summary>
        private HttpResponseMessage CreateAndLogResponseMessage(HttpStatusCode statusCode, string error, string errorSummary, string errors, string textLogger)
        {
            LogAndSendError(errors, error, errorSummary, textLogger);
            return new HttpResponseMessage(statusCode) { ReasonPhrase = errorSummary };
        }

        private async Task ReportUploadResultAsync(string logText, string file, HttpResponseMessage response)
        {
            // A null response or a non-success status takes the else branch; a success response is
            // parsed to learn whether the file also reached S3.
            if (response?.IsSuccessStatusCode ?? false)
            {
                var result = JsonConvert.DeserializeObject<RemediationUploadResult>(await response.Content.ReadAsStringAsync());
                if (result != null)
                {
                    if (result.IsSuccess)
                    {
                        LogAndReport(logText, $"RequestId ={_requestId} DONE, file '{result?.UploadedFileName}' uploaded to S3 OK!", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_SUCCESS, true);
                    }
                    else
                    {
                        LogAndSendError(logText, $"RequestId ={_requestId} DONE, file '{result?.UploadedFileName}'  upload to S3 FAILED!", result?.Error, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
                    }
                }
            }
            else
            {
                LogAndSendError(logText, $"RequestId ={_requestId} DONE, file '{file}'  upload to S3 FAILED!", $"Reason={response.ReasonPhrase}", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
            }
        }

        /// <summary>
        /// Health probe: true only for a success status code, and any exception, a timeout
        /// included, is logged and turned into false.
        /// </summary>
        private async Task<bool> VerifyIsAlive()
        {
            try
            {
                using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, _remediationUploadHealthUrl))
                {
                    // Sends the JWT token stored by Init as a Bearer token.
                    requestMessage.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _jwtToken);
                    HttpResponseMessage responseMessage = await _httpClient.SendAsync(requestMessage);
                    _log?.Debug($"RequestId={_requestId} function=VerifyIsAlive message=\"Response status code: {responseMessage.StatusCode}\"");
                    return responseMessage.IsSuccessStatusCode;
                }
            }
            catch (Exception ex)
            {
                _log?.Error($"RequestId={_requestId} function=VerifyIsAlive error=\"The service is not alive. Exception: {ex.Message}\"");
                return false;
            }
        }

        /// <summary>
        /// Logs at error level with the request id, then reports a failure whose outcome text is
        /// "ChangeLogLevel FAILED" and names the current file.
        /// </summary>
        private void LogAndSendError(string logText, string outcome, string sendText, string loggerText)
        {
            _log?.Error($"RequestId={_requestId} {logText}");
            // Request and node details travel with the report; each value is null when Request or
            // Node is null.
            Dictionary<string, string> extensions = new Dictionary<string, string>
                {
                    { "MonitorRequestType", Request?.MonitorRequestType.ToString() },
                    { "NodeId", Node?.ID },
                    { "NodeName",Node?.Name },
                    { "NodeSiteId",Node?.SiteId }
                };
            this.ReportsManager?.SendReport(_requestId, loggerText, "ChangeLogLevel FAILED", $"{outcome} for file \"{_file}\". Exception: {sendText}", extensions);
        }

        /// <summary>
        /// Always writes the text at error level; a report is sent only when sendReport is true.
        /// </summary>
        private void LogAndReport(string logText, string message, string loggerText, bool sendReport = false)
        {
            _log?.Error($"RequestId={_requestId} {logText}");
            if (sendReport)
            {
                Dictionary<string, string> extensions = new Dictionary<string, string>
                {
                    { "MonitorRequestType", Request?.MonitorRequestType.ToString() },
                    { "NodeId", Node?.ID },
                    { "NodeName",Node?.Name },
                    { "NodeSiteId",Node?.SiteId }
                };
                this.ReportsManager?.SendReport(_requestId, loggerText, $"ChangeLogLevel SUCCESS {message} for file \"{_file}\". ", null, extensions);
            }
        }

        // Valid dispose pattern (thread safe)
        #region IDisposable Implementation
        /// <summary> 
        /// IDisposable dispose, required by using clause
        /// </summary> 
        public void Dispose()
        {
            // Suppressing finalization is correct here because the managed client has already been
            // released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary> 
        /// Disposing resources
        /// </summary> 
        protected virtual void Dispose(bool suppressFin)
        {
            // The flag is checked before taking the lock and set inside it, so a repeated Dispose
            // returns without any work.
            if (!_disposed)
            {
                lock (_lock)
                {
                    // Only an explicit Dispose passes true; the finalizer passes false and so
                    // leaves the managed HttpClient alone.
                    if (suppressFin)
                    {
                        _httpClient?.Dispose();
                        _httpClient = null;
                    }
                    // Indicate that the instance has been disposed.
                    _disposed = true;
                }
            }
        }

        /// <summary>
        /// Runs only when Dispose was never called and only marks the instance disposed.
        /// </summary>
        ~RemediationUploaderClient()
        {
            Dispose(false);
        }
        #endregion
    }
}
