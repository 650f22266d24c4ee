/*
 * Uploads a zipped file to a remediation upload service over HTTP and reports each outcome through
 * a log and an optional report manager. Initialize must run first: it finds the service URL,
 * derives the health-check URL from it and creates the HTTP client. UploadZipByREST checks that
 * endpoint, then goes through UploadZipAsync and UploadFileAsync into a retry loop in
 * ReadAndUploadFileAsync. Each try opens the file and passes it through TryUploadFileAsync and
 * InvokeUploadServiceAsync to the injected uploader client. Most failures come back as
 * error-status HttpResponseMessage values, and a non-success status at the top level is turned
 * into an exception.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using libSecureStream;
using log4net;
using Newtonsoft.Json;
using CalnoRix.Common;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation;
using CalnoRix.ZalriVio.DataContracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace FolderTreeSync
{
	/// <summary>
	/// State here is set per request by Initialize and UploadZipAsync. The static log field is
	/// shared by every instance, so the logger passed to the most recently constructed instance is
	/// the one all instances write to.
	/// </summary>
	internal class ZipFileUploader : IRemediationZipFilesUploader, IDisposable
	{
		private bool disposed;

		private static log4net.ILog log;

		private HttpClient httpClient;

		private IRemediationUploaderClient uploaderClient;

		private IRemediationSendReport reportsManager;

		private LocalClusterNode clusterNode;

		/// <summary>
		/// Set by UploadZipAsync and appended to every report text; it stays null in reports sent
		/// before that call.
		/// </summary>
		private string zippedFilePath;

		private string organizationId;

		private string jwtToken;

		private string uploadUrl;

		/// <summary>
		/// Derived from the service URL in Initialize by swapping "/Upload" for "/IsAlive". A URL
		/// without "/Upload" is used unchanged for the health check.
		/// </summary>
		private string isAliveUrl;

		private string requestId;

		private string uploaderServiceUrl;

		/// <summary>
		/// Read only for the MonitorRequestType entry in reports; Initialize does not set it, so it
		/// stays null until the Request property is assigned.
		/// </summary>
		private LogLevelRequest logLevelRequest;

		private readonly object disposeLock = new object();

		public LogLevelRequest Request
		{
			get
			{
				return logLevelRequest;
			}
			set
			{
				logLevelRequest = value;
			}
		}

		/// <summary>
		/// Assigns the shared static logger, which affects every other instance too.
		/// </summary>
		public ZipFileUploader(IRemediationUploaderClient uploader, log4net.ILog logger)
		{
			log = logger;
			uploaderClient = uploader;
		}

		public void Initialize(IRemediationZipFileUploadParameters parameters, LocalClusterNode localClusterNode)
		{
			LogLevelRequest request = parameters.Request;
			// Null when the parameters carry no request. The later casts also require Request to
			// be an UploadRequest or null, or an InvalidCastException is thrown.
			requestId = request?.RequestId;
			ZalriVioSession current = ZalriVioSession.Current;
			// Service discovery takes priority; TryGetValue writes straight into
			// uploaderServiceUrl when the key is present.
			if (current?.OrganizationContext?.OrgInfo?.ServicesUrl != null
				&& current.OrganizationContext.OrgInfo.ServicesUrl.TryGetValue("RemediationLogUploaderK8sService", out uploaderServiceUrl))
			{
				log?.Debug("function=Init retrieved RemediationLogUploaderK8sService from service discovery: " + uploaderServiceUrl);
			}
			else
			{
				log?.Error("function=Init failed to get RemediationLogUploaderK8sService from service discovery");
				// Fallback used when the session, its org info or the discovery entry is missing;
				// the URL may still end up null.
				uploaderServiceUrl =
					((UploadRequest)parameters.Request)?.RemediationUploaderUrl;
			}
			// Registers the mapping so that InvokeUploadServiceAsync can look up the encrypted id
			// later; nothing is registered if either id is empty.
			if (!string.IsNullOrEmpty(requestId) && !string.IsNullOrEmpty(((UploadRequest)parameters.Request)?.EncryptedRequestId))
			{
				RequestIdMapper.Register(requestId, ((UploadRequest)parameters.Request).EncryptedRequestId);
			}
			reportsManager = parameters.ReportsManager;
			clusterNode = localClusterNode;
			organizationId = parameters.OrganizationId;
			jwtToken = parameters.JwtToken;
			httpClient = CustomHttpClientFactory.CreateClient();
			// This timeout applies to every call on this client, including the health checks made
			// between retries.
			httpClient.Timeout = TimeSpan.FromSeconds(RemediationZipFilesUploaderConfig.TIMEOUT_ISHEALTHY_IN_SECONDS);
			uploadUrl = uploaderServiceUrl;
			isAliveUrl = uploaderServiceUrl?.Replace("/Upload", "/IsAlive");
		}

		/// <summary>
		/// Blocking entry point. It rejects an empty path and aborts with
		/// RemediationUploaderException when the health check fails, before any upload is tried.
		/// cts must not be null.
		/// </summary>
		public bool UploadZipByREST(string zippedFile, CancellationTokenSource cts)
		{
			if (zippedFile.IsNullOrEmpty())
			{
				throw new ArgumentNullException("Parameter value zippedFile cannot be null or empty");
			}
			if (!VerifyIsAliveAsync().Result)
			{
				throw new RemediationUploaderException("The upload service at url '" + isAliveUrl + "' cannot be contacted. Action aborted...");
			}
			return TaskUtils.GetResult(UploadZipAsync(cts.Token, zippedFile));
		}

		internal async Task<bool> UploadZipAsync(CancellationToken cancellationToken, string zippedFile)
		{
			// Stored before anything else so that every report from the steps below names this
			// file.
			zippedFilePath = zippedFile;
			cancellationToken.ThrowIfCancellationRequested();
			bool uploaded = await TryUploadZipFileAsync(zippedFile, cancellationToken).ConfigureAwait(continueOnCapturedContext: true);
			if (!uploaded)
			{
				string text = "\"The upload operation failed\"";
				string text2 = "function=UploadZipFile error=" + text;
				ReportFailure(text2, "ZipFile upload failure", text, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
			}
			else
			{
				ReportSuccess("function=UploadZipFile", "ZipFile '" + zippedFile + "' upload was successful", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_SUCCESS);
			}
			return uploaded;
		}

		/// <summary>
		/// The stopwatch spans the whole retry sequence, including the waits between tries, not
		/// just one request.
		/// </summary>
		private async Task<bool> TryUploadZipFileAsync(string filePath, CancellationToken cancellationToken)
		{
			Stopwatch stopwatch = Stopwatch.StartNew();
			HttpResponseMessage response = await UploadFileAsync(filePath, cancellationToken).ConfigureAwait(continueOnCapturedContext: true);
			stopwatch.Stop();
			if (!response.IsSuccessStatusCode)
			{
				// The reason phrase carries the retry loop's final error text. For a missing file,
				// the message is in Content rather than ReasonPhrase.
				throw new Exception(response.ReasonPhrase);
			}
			ReportSuccess("function=TryUploadZipFileAsync", $"message=\"file '{filePath}' upload OK\" elapsedTotalSeconds={stopwatch.Elapsed.TotalSeconds}", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_SUCCESS, sendReport: true);
			return response.IsSuccessStatusCode;
		}

		private async Task<HttpResponseMessage> UploadFileAsync(string filePath, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();
			// Without sendReport this only writes a log line; no report is sent.
			ReportSuccess("function=UploadFileAsync", "message=\"Trying to upload file '" + filePath + "'\"", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_START);
			// A missing file becomes a 500 response instead of an exception, so no retries are
			// attempted.
			if (!File.Exists(filePath))
			{
				string text = "\"message=\"Cannot upload '" + filePath + "': file not found\"";
				string text2 = "function=UploadFileAsync error=" + text;
				ReportFailure(text2, "ZipFile upload failure", text, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
				return new HttpResponseMessage(HttpStatusCode.InternalServerError)
				{
					Content = new StringContent(text)
				};
			}
			return await ReadAndUploadFileAsync(filePath, cancellationToken).ConfigureAwait(continueOnCapturedContext: true);
		}

		private async Task<HttpResponseMessage> ReadAndUploadFileAsync(string filePath, CancellationToken cancellationToken)
		{
			string er = null;
			bool flag = false;
			int num = 0;
			// num is incremented on every comparison, so it counts tries from 1. With MAX_TRIES of
			// 3, the comparisons 0<3, 1<3 and 2<3 run three tries, and the failing 3<3 leaves num
			// at 4 for the final message.
			while (num++ < RemediationZipFilesUploaderConfig.MAX_TRIES)
			{
				// Every try, including the first, waits one second and then checks for
				// cancellation. A cancellation here escapes the method, because it is outside the
				// try block.
				await Task.Delay(TimeSpan.FromSeconds(1.0)).ConfigureAwait(continueOnCapturedContext: true);
				cancellationToken.ThrowIfCancellationRequested();
				try
				{
					try
					{
						// A new stream is opened on each try, so every attempt reads the file from
						// the start. It is disposed before the finally block runs.
						using (FileStream fs = SecureStream.GetFileStream(filePath, FileMode.Open))
						{
							Stopwatch sw = Stopwatch.StartNew();
							HttpResponseMessage httpResponseMessage = await TryUploadFileAsync(fs, filePath, cancellationToken).ConfigureAwait(continueOnCapturedContext: true);
							// A non-success response is not returned; control falls through to the
							// finally block and the next try.
							if (httpResponseMessage.IsSuccessStatusCode)
							{
								flag = true;
								ReportSuccess("function=ReadAndUploadFileAsync", $"message=\"file '{filePath}' upload completed on try number={num}  ElapsedMilliseconds= {sw.ElapsedMilliseconds}\"", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_SUCCESS);
								return httpResponseMessage;
							}
						}
					}
					catch (Exception ex)
					{
						// Any exception from opening or uploading is reported and swallowed so the
						// loop can continue.
						er = "\"failed to upload file '" + filePath + "'\". Exception: " + ex.Message;
						string text = "function=ReadAndUploadFileAsync error=" + er;
						ReportFailure(text, "ZipFile upload failure", er, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
					}
				}
				finally
				{
					// The finally block runs on every exit, including the success return; the flag
					// keeps a successful try from triggering the health check and the back-off.
					if (!flag)
					{
						// A failed health check is only reported; it does not stop the remaining
						// tries.
						if (!VerifyIsAliveAsync().Result)
						{
							er = "\"The service is not alive\"";
							string text2 = "function=VerifyIsAlive error=" + er;
							ReportFailure(text2, "Remediation Upload Service is not alive", er, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOADER_SERVICE_DOWN);
						}
						// Linear back-off capped at MAX_DELAY. With 1000 ms and a 5000 ms cap, the
						// waits would be 1000, 2000, 3000, 4000 and then 5000 ms, on top of the
						// one-second wait at the loop start. Cancellation during this wait throws
						// out of the method.
						await Task.
							Delay(Math.Min(RemediationZipFilesUploaderConfig.MILLISECONDS_DELAY * num, RemediationZipFilesUploaderConfig.MAX_DELAY), cancellationToken).
							ConfigureAwait(continueOnCapturedContext: true);
					}
				}
			}
			// Reached only when every try has failed; the 500 response carries this text as its
			// reason phrase.
			er = $"\"failed to upload file '{filePath}', on try number={num}, maximum try attempts reached\"";
			string text3 = "function=ReadAndUploadFileAsync error=" + er;
			ReportFailure(text3, "ZipFile upload failure", er, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
			return new HttpResponseMessage(HttpStatusCode.InternalServerError)
			{
				ReasonPhrase = er
			};
		}

		/// <summary>
		/// Runs the service call on the thread pool and blocks on Result, so faults from the call
		/// arrive wrapped in AggregateException. Each catch maps an exception type to a status:
		/// aggregate errors to 500, cancellation to 204, invalid operations to 400 and anything
		/// else to 500.
		/// </summary>
		public async Task<HttpResponseMessage> TryUploadFileAsync(FileStream fileStream, string file, CancellationToken cancellationToken)
		{
			HttpResponseMessage response = null;
			try
			{
				response = Task.Run(() => InvokeUploadServiceAsync(fileStream, file, cancellationToken), cancellationToken).Result;
				if (response == null || !response.IsSuccessStatusCode)
				{
					// For a failed response, the body is parsed as a RemediationUploadResult so
					// that its Error text can be included in the report.
					RemediationUploadResult remediationUploadResult = JsonConvert.DeserializeObject<RemediationUploadResult>(await (response.Content?.ReadAsStringAsync()).ConfigureAwait(continueOnCapturedContext: true));
					string text = "\"The upload operation failed. ReasonPhrase: " + response.ReasonPhrase + " Error: " + remediationUploadResult?.Error + "\"";
					string text2 = "function=TryUploadFileAsync error=" + text;
					ReportFailure(text2, "ZipFile upload failure", text, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
				}
			}
			catch (AggregateException ex)
			{
				// Lists each inner exception's message, because the AggregateException's own
				// message does not show them one by one.
				string text3 = BuildAggregateMessage(string.Concat("upload operation failed for file '", file, "'"), ex);
				string text4 = "\"The upload operation failed for file '" + file + "'. Exception: " + ex.Message + "\"";
				string text5 = "function=TryUploadFileAsync errors=" + text3;
				string title = "ZipFile upload failure";
				HttpResponseMessage httpResponseMessage = CreateFailureResponse(HttpStatusCode.InternalServerError, title, text4, text5, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
				response = httpResponseMessage;
			}
			catch (OperationCanceledException ex2)
			{
				string text6 = "\"The operation has been canceled for file '" + file + "'\". Exception: " + ex2.Message;
				string text7 = "function=TryUploadFileAsync error=" + text6;
				string title2 = "ZipFile upload failure";
				HttpResponseMessage httpResponseMessage = CreateFailureResponse(HttpStatusCode.NoContent, title2, text6, text7, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_CANCELLED);
				response = httpResponseMessage;
			}
			catch (InvalidOperationException ex3)
			{
				string text8 = "\"The upload operation failed for file '" + file + "'. Exception: " + ex3.Message + "\"";
				string text9 = "function=TryUploadFileAsync error=" + text8;
				string title3 = "ZipFile upload failure";
				HttpResponseMessage httpResponseMessage = CreateFailureResponse(HttpStatusCode.BadRequest, title3, text8, text9, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
				response = httpResponseMessage;
			}
			catch (Exception ex6)
			{
				string text10 = "\"The upload operation failed for file '" + file + "'. Exception: " + ex6.Message + "\"";
				string text11 = "function=TryUploadFileAsync error=" + text10;
				string title4 = "ZipFile upload failure";
				HttpResponseMessage httpResponseMessage = CreateFailureResponse(HttpStatusCode.InternalServerError, title4, text10, text11, RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
				response = httpResponseMessage;
			}
			// Returns the response built above, whether it is a service response or a failure
			// response created in a catch.
			return await Task.FromResult(response).ConfigureAwait(continueOnCapturedContext: true);
		}

		/// <summary>
		/// Numbering starts at 1. For inner messages "a" and "b", the result is message, then
		/// "\"Exception[1]: a\"" and "\"Exception[2]: b\"", each on its own line. Only direct inner
		/// exceptions are listed.
		/// </summary>
		private string BuildAggregateMessage(string message, AggregateException exception)
		{
			int num = 0;
			string text = message;
			num++;
			using (IEnumerator<Exception> enumerator = exception.InnerExceptions.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Exception current = enumerator.Current;
					object arg = num++;
					string arg2 = current.Message;
					text = text + "\n" + $"\"Exception[{arg}]: {arg2}\"";
				}
			}
			return text;
		}

		/// <summary>
		/// Reports the failure, then returns a response whose reason phrase holds the message,
		/// which TryUploadZipFileAsync later turns into an exception.
		/// </summary>
		private HttpResponseMessage CreateFailureResponse(HttpStatusCode statusCode, string title, string message, string logMessage, string logger)
		{
			ReportFailure(logMessage, title, message, logger);
			return new HttpResponseMessage(statusCode)
			{
				ReasonPhrase = message
			};
		}

		private async Task<HttpResponseMessage> InvokeUploadServiceAsync(FileStream fileStream, string file, CancellationToken cancellationToken)
		{
			HttpResponseMessage response;
			// Looks up the mapping registered in Initialize. Every other argument also comes from
			// fields set there, so Initialize must have run first.
			string encryptedRequestId = RequestIdMapper.GetEncryptedRequestId(requestId);
			IInvokeUploadServiceParameters parameters = new InvokeUploadServiceParameters(requestId, encryptedRequestId, uploadUrl, fileStream, file, jwtToken, organizationId, cancellationToken);
			response = await uploaderClient.InvokeUploadService(parameters).ConfigureAwait(continueOnCapturedContext: true);
			// Logs the outcome here, before the caller inspects the same response again.
			await LogUploadResponseAsync("function=InvokeUploadService", file, response).ConfigureAwait(continueOnCapturedContext: true);
			return response;
		}

		/// <summary>
		/// A non-success HTTP status is reported from its reason phrase. For a successful status,
		/// the IsSuccess flag in the body decides between a success and a failure report, and a
		/// body that parses to null produces no report at all.
		/// </summary>
		private async Task LogUploadResponseAsync(string logMessage, string file, HttpResponseMessage response)
		{
			if (!(response?.IsSuccessStatusCode ?? false))
			{
				ReportFailure(logMessage, $"RequestId ={requestId} DONE, file '{file}'  upload to S3 FAILED!", $"Reason={response.ReasonPhrase}", RemediationZipFilesUploaderConfig.LOGGERS_ZIPPING_UPLOAD_FAILURE);
				return;
			}
			RemediationUploadResult remediationUploadResult =
				JsonConvert.DeserializeObject<RemediationUploadResult>(
					await (response?.
						Content.ReadAsStringAsync()).
						ConfigureAwait(continueOnCapturedContext: true));
			if (remediationUploadResult == null)
				return;
			if (remediationUploadResult.IsSuccess)
				ReportSuccess(
					logMessage, "RequestId =" + requestId + " DONE, file '" +
					            remediationUploadResult?.UploadedFileName + "' uploaded to S3 OK!",
					RemediationZipFilesUploaderConfig.
						LOGGERS_ZIPPING_UPLOAD_SUCCESS,
					true);
			else
				ReportFailure(logMessage, "RequestId =" + requestId + " DONE, file '" +
				                          remediationUploadResult?.UploadedFileName + "'  upload to S3 FAILED!",
					remediationUploadResult?.Error,
					RemediationZipFilesUploaderConfig.
						LOGGERS_ZIPPING_UPLOAD_FAILURE);
		}

		/// <summary>
		/// Sends a GET with the bearer token to the health URL; any exception, including a timeout,
		/// counts as not alive. Callers block on its Result.
		/// </summary>
		private async Task<bool> VerifyIsAliveAsync()
		{
			HttpResponseMessage response = null;
			try
			{
				using (HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Get, isAliveUrl))
				{
					requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", jwtToken);
					response = await httpClient.SendAsync(requestMessage);
					log?.Debug($"RequestId={requestId} function=VerifyIsAlive message=\"Response status code: {response.StatusCode}\"");
					return response.IsSuccessStatusCode;
				}
			}
			catch (Exception ex)
			{
				log?.Error("RequestId=" + requestId + " function=VerifyIsAlive error=\"The service is not alive. Exception: " + ex.Message + "\"");
				return false;
			}
		}

		/// <summary>
		/// Always logs. It sends a report only when a reports manager was given, attaching the
		/// request type and node id, name and site; missing request or node values are stored as
		/// null entries.
		/// </summary>
		private void ReportFailure(string logMessage, string title, string error, string logger)
		{
			log?.Error("RequestId=" + requestId + " " + logMessage);
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			Dictionary<string, string> dictionary2 = dictionary;
			string key = "MonitorRequestType";
			LogLevelRequest request = Request;
			dictionary2.Add(key, request?.MonitorRequestType.ToString());
			Dictionary<string, string> dictionary3 = dictionary;
			string key2 = "NodeId";
			LocalClusterNode node = clusterNode;
			dictionary3.Add(key2, node?.ID);
			dictionary.Add("NodeName", clusterNode?.Name);
			dictionary.Add("NodeSiteId", clusterNode?.SiteId);
			Dictionary<string, string> dictionary4 = dictionary;
			reportsManager?.SendReport(requestId, logger, "ChangeLogLevel FAILED", title + " for file \"" + zippedFilePath + "\". Exception: " + error, dictionary4);
		}

		/// <summary>
		/// Always writes a log line; a report with the same node details and a null error text is
		/// sent only when sendReport is true.
		/// </summary>
		private void ReportSuccess(string logMessage, string message, string logger, bool sendReport = false)
		{
			log?.Error("RequestId=" + requestId + " " + logMessage);
			if (sendReport)
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				Dictionary<string, string> dictionary2 = dictionary;
				string key = "MonitorRequestType";
				LogLevelRequest request = Request;
				dictionary2.Add(key, request?.MonitorRequestType.ToString());
				Dictionary<string, string> dictionary3 = dictionary;
				string key2 = "NodeId";
				LocalClusterNode node = clusterNode;
				dictionary3.Add(key2, node?.ID);
				dictionary.Add("NodeName", clusterNode?.Name);
				dictionary.Add("NodeSiteId", clusterNode?.SiteId);
				Dictionary<string, string> dictionary4 = dictionary;
				reportsManager?.SendReport(requestId, logger, "ChangeLogLevel SUCCESS " + message + " for file \"" + zippedFilePath + "\". ", (string)null, dictionary4);
			}
		}

		/// <summary>
		/// Standard dispose pattern: releases the HTTP client and suppresses the finalizer.
		/// </summary>
		public void Dispose()
		{
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose2(bool disposing)
		{
			// Makes repeated Dispose calls a no-op. The flag is checked again only under the
			// lock's ordering, not rechecked inside it.
			if (disposed)
			{
				return;
			}
			lock (disposeLock)
			{
				// The finalizer passes false, so the HTTP client is released only through an
				// explicit Dispose.
				if (disposing)
				{
					httpClient?.Dispose();
					httpClient = null;
				}
				disposed = true;
			}
		}

		/// <summary>
		/// Fallback when Dispose was never called; it only marks the instance as disposed.
		/// </summary>
		~ZipFileUploader()
		{
			Dispose2(false);
		}
	}
}
