/*
 * Sends HTTP webhook requests for enabled trigger actions when an incident starts, and offers a
 * one-off test send for a single action. IncidentStarted checks the license, picks the webhook
 * actions and runs each one in turn, blocking until it finishes. ExecuteWebHook first writes an
 * audit entry, then builds the request through CreateWebHookRequest, sends it, logs the response
 * and writes the same entry again as Completed or Error. CreateWebHookRequest fills the URI,
 * headers and body from the action's template, and applies the proxy unless a registry flag turns
 * it off. TestIncident uses the same builder with an empty variable set and returns a status
 * message instead of auditing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Auditing;
using Auditing.Interfaces;
using Microsoft.Win32;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Incidents.UserTemplateTransformer;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.Core.Auditing;
using CalnoRix.Core.Services;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public partial class IncidentWebHookDispatcher : IAlertsDispatcher, IAlertsDispatcherTester
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IAuditingManager _auditingManager;
        private readonly paConsoleEngine _engine;

        /// <summary>
        /// Case-insensitive map from header name to a setter for headers that HttpWebRequest does
        /// not accept through its Headers collection. Content-Length, Date, If-Modified-Since and
        /// Range are parsed, so a value such as "bytes=0-99" for Range throws a FormatException,
        /// which ExecuteWebHook catches and logs.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, Action<string, HttpWebRequest>> _headersProcessor = new Dictionary<string, Action<string, HttpWebRequest>>(StringComparer.OrdinalIgnoreCase) {
            { "Accept", (value, request) => request.Accept = value },
            { "Connection", (value, request) => request.Connection = value },
            { "Content-Length", (value, request) => request.ContentLength = long.Parse(value) },
            { "Content-Type", (value, request) => request.ContentType = value },
            { "Expect", (value, request) => request.Expect = value },
            { "Date", (value, request) => request.Date = DateTime.Parse(value) },
            { "Host", (value, request) => request.Host = value },
            { "If-Modified-Since", (value, request) => request.IfModifiedSince = DateTime.Parse(value) },
            { "Range", (value, request) => request.AddRange(int.Parse(value)) },
            { "Referer", (value, request) => request.Referer = value },
            { "Transfer-Encoding", (value, request) => request.TransferEncoding = value },
            { "User-Agent", (value, request) => request.UserAgent = value },
        };

        /// <summary>
        /// Both dependencies are required, and a null for either throws at construction.
        /// </summary>
        public IncidentWebHookDispatcher(paConsoleEngine engine, IAuditingManager auditingManager)
        {
            _auditingManager = auditingManager ?? throw new ArgumentNullException(nameof(auditingManager));
            _engine = engine ?? throw new ArgumentNullException(nameof(engine));
        }

        public void IncidentStarted(IncidentsEventArgs e)
        {
            // Webhooks run when the license includes automated actions or a trial period is
            // active; otherwise every action of this incident is skipped after one error log.
            if (!_engine.RestrictionsManager.LicenseInfo.AutomatedActions)
            {
                if (!_engine.RestrictionsManager.IsInAATrialPeriod)
                {
                    _logger.Error("No license to perform webhook.");
                    return;
                }
            }

            var incidentId = e.Incident?.TriggerId;
            var triggerName = e.Incident?.Trigger?.TriggerName;
            _logger.Debug($"[{incidentId}] [{triggerName}] IncidentWebHookDispatcher started");

            // Keeps actions of type 8 whose Disable is anything but 1; a null incident or trigger
            // gives an empty list, so nothing runs.
            var actions = (e.Incident?.Trigger?.TriggerActions.Where(tr =>
                    tr.TriggerActionType == 8 && tr.Disable != 1)
                .ToList()) ?? new List<TriggerAction>();
            foreach (var action in actions)
            {
                // Actions run one after another on the calling thread; ExecuteWebHook catches its
                // own errors, so one failed webhook does not stop the rest.
                ExecuteWebHook(action, e.Incident).GetAwaiter().GetResult();
            }
        }

        private async Task ExecuteWebHook(TriggerAction foundAction, Incident incident)
        {
            // Read outside the try block, so a failure here goes up to IncidentStarted and ends
            // the loop over the remaining actions.
            string folderPath = incident.Record.sFolderPath;
            ActionAuditLogEntry auditEntry = null;

            try
            {
                // The audit entry is created before the request so that a later failure can be
                // recorded against it; if creating it fails, auditEntry stays null and the error
                // only reaches the log.
                auditEntry = await CreateAuditEntry(foundAction, folderPath);
                var transformer = new IncidentUserTemplateTransformer(incident);
                var request = await CreateWebHookRequest(foundAction, transformer);

                // A non-success HTTP status makes GetResponse throw a WebException, which ends in
                // the catch block and marks the entry as Error.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    LogWebHookResponse(foundAction, response);
                }

                // Inserts the same entry object a second time, now with its final status.
                await LogStatus(auditEntry, ActionStatus.Completed);

            }
            catch (Exception e)
            {
                string error = $@"Unexpected error occurred during processing webhook follow up.
{sxEventLog.GetExceptionDescription(e, true)}";

                _logger.ErrorFormat(error);

                if (auditEntry != null)
                {
                    auditEntry.ErrorMessage = e.Message;
                    await LogStatus(auditEntry, ActionStatus.Error);
                }
            }
        }

        private async Task<ActionAuditLogEntry> CreateAuditEntry(TriggerAction foundAction, string folderPath)
        {
            // One new GUID is passed to the entry creator and a second one becomes ActionId, so
            // the two ids differ.
            var auditEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(
                Guid.NewGuid().ToString(), 
                "Send RESTFul API Request");
            
            auditEntry.ActionId = Guid.NewGuid().ToString();
            auditEntry.ObjectType = "FollowUp"; 
            auditEntry.ObjectGuid = foundAction.TriggerActionID ?? string.Empty;
            auditEntry.ObjectFolderPath = folderPath;
            auditEntry.ObjectName = foundAction.Name ?? string.Empty;
            auditEntry.AuditsCount = 1; 
            auditEntry.Origin = "Automated Actions";

            // The audit records the raw URI template, not the filled one; new Uri throws if the
            // template is not an absolute URI, and the action then fails before any request is
            // sent.
            var webHookUri = foundAction.Properties["webHookUri"].Value;
            // The method is upper-cased, so "post" is sent and audited as "POST".
            string webHookMethod = foundAction.Properties["webHookHttpMethod"].Value.ToUpper();

            Dictionary<string, object> requestDetails = new Dictionary<string, object>
            {
                ["Method"] = webHookMethod,
                ["URL"] = new Uri(webHookUri).AbsoluteUri
            };

            auditEntry.Details = new AuditObjectDetails(requestDetails);

            await _auditingManager.InsertLogEntry(auditEntry);
            return auditEntry;
        }

        private async Task LogStatus(ActionAuditLogEntry logEntry, ActionStatus status)
        {
            if (logEntry == null)
                return;

            logEntry.Status = status;

            await _auditingManager.InsertLogEntry(logEntry);
        }

        private static async Task<HttpWebRequest> CreateWebHookRequest(TriggerAction foundAction, IUserTemplateTransformer transformer)
        {
            string webHookUriTemplate = foundAction.Properties["webHookUri"].Value;
            Uri webHookUri = transformer.FillWebHookVariablesForUri(webHookUriTemplate);
            HttpWebRequest request = (HttpWebRequest)WebRequest.CreateHttp(webHookUri);
            // The proxy from the web services controller is used unless DisableWebhookProxy is set
            // in the registry.
            if (!AvoidWebhookProxyFromRegistry())
            request.Proxy = WebServicesController.Controller.ApplyProxySettings(webHookUri.OriginalString);
            request.Method = foundAction.Properties["webHookHttpMethod"].Value.ToUpper();

            // The template is looked up through the global AlertsFactory engine, not the engine
            // passed to the constructor.
            var template     = AlertsFactory.Current.ConsoleEngine.EmailTemplateManager.GetTemplateById(foundAction.TemplateId);

            string headers = transformer.GetFilledHttpHeaders(template);
            // The headers are a JSON object of names and values after template variables have been
            // filled in.
            SetRequestHeaders(request, GetHeadersDictionary(headers));

            string postData = transformer.GetFilledTemplateBody(template);

            // ASCII encoding turns each non-ASCII character in the body into "?".
            await WriteRequestBody(request, Encoding.ASCII.GetBytes(postData));

            // Only header names are logged, not their values; the body size is a character count,
            // which equals the byte count under ASCII.
            string[] debugMessage =
            {
                "eventName=webhookRequest",
                $"triggerActionId={foundAction.TriggerActionID}",
                $"triggerActionName={foundAction.FriendlyName}",
                $"requestUrl={webHookUri}",
                $"requestMethod={request.Method}",
                $"requestHeaders={string.Join(",", GetHeadersDictionary(headers).Keys)}",
                $"requestBodySize={postData.Length}",
            };

            _logger.Debug(string.Join(" ", debugMessage));

            return request;
        }

        /// <summary>
        /// Returns true only when the HKLM key exists and DisableWebhookProxy converts to a number
        /// above 0; a missing key or value, or a value that cannot be converted, gives false, and
        /// conversion errors are logged.
        /// </summary>
        private static bool AvoidWebhookProxyFromRegistry()
        {
            try
            {
                using (var localHive = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Console"))
                {
                    if (localHive is object)
                        if (Convert.ToInt32(localHive.GetValue(@"DisableWebhookProxy", 0)) > 0)
                            return true;
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed at {nameof(AvoidWebhookProxyFromRegistry)}.", ex);
            }

            return false;
        }

        private static IDictionary<string, string> GetHeadersDictionary(string headers)
        {
            // Blank header text yields no headers; otherwise the JSON must be a flat object whose
            // values are strings.
            if (string.IsNullOrWhiteSpace(headers)) {
                return new Dictionary<string, string>();
            }

            return JsonConvert.DeserializeObject<Dictionary<string, string>>(headers);
        }

        private static void SetRequestHeaders(HttpWebRequest request, IDictionary<string, string> headers)
        {
            const string jsonContentType = "application/json";

            // JSON defaults are set first, so a user header for Accept or Content-Type that is
            // applied later replaces them.
            request.Accept = jsonContentType;
            request.ContentType = jsonContentType;

            foreach (var pair in headers)
            {
                // Restricted headers go through their setter; all others use Headers.Set, which
                // replaces any earlier value under the same name.
                if (_headersProcessor.TryGetValue(pair.Key, out var headerProcessor))
                {
                    headerProcessor(pair.Value, request);
                    continue;
                }

                request.Headers.Set(pair.Key, pair.Value);
            }
        }

        private static async Task WriteRequestBody(HttpWebRequest request, byte[] body)
        {
            // Only GET skips the body; every other method, including DELETE, sends the filled
            // template.
            if (request.Method != HttpMethod.Get.Method)
            {
                // ContentLength must be set before the request stream is opened, and it replaces
                // any Content-Length value given in the user headers.
                request.ContentLength = body.Length;

                // Sending the request
                using (Stream stream = await request.GetRequestStreamAsync())
                {
                    await stream.WriteAsync(body, 0, body.Length);
                }
            }
        }

        private static void LogWebHookResponse(TriggerAction action, HttpWebResponse response)
        {
            string data = null;

            // The whole response body is read only to measure its length; the content itself is
            // never logged.
            using (Stream responseStream = response.GetResponseStream())
                using (var reader = new StreamReader(responseStream))
                    data = reader.ReadToEnd();

            string[] debugMessage =
            {
                "eventName=webhookResponse",
                $"triggerActionId={action.TriggerActionID}",
                $"triggerActionName={action.Name}",
                $"statusCode={response.StatusCode}",
                $"headers={Encoding.ASCII.GetString(response.Headers.ToByteArray())}",
                $"dataSize={data.Length}",
            };

            _logger.Debug(string.Join(" ", debugMessage));
        }


        /// <summary>
        /// Incident end and keep-alive events trigger no webhook.
        /// </summary>
        public void IncidentEnded(IncidentsEventArgs e)
        {
        }

        public void IncidentNotifyIsAlive(IncidentsEventArgs e)
        {
        }

        public async Task<AlertsDispatcherTestResult> TestIncident(TriggerAction action)
        {
            try
            {
                // Template variables are filled from an empty dictionary, so the test request is
                // sent without incident data.
                var transformer = new TestUserTemplateTransformer(new Dictionary<string, string>());
                HttpWebRequest request = await CreateWebHookRequest(action, transformer);
                var response = (HttpWebResponse)await request.GetResponseAsync();
                LogWebHookResponse(action, response);
                return new AlertsDispatcherTestResult { IsSuccess = true, Message = FormatHttpStatusCode(response.StatusCode) };
            }
            catch (WebException ex)
            {
                // An HTTP error such as 404 gives "404, NotFound"; a failure with no response,
                // such as a DNS error, gives the WebExceptionStatus name instead.
                string message = ex.Response is HttpWebResponse response ? FormatHttpStatusCode(response.StatusCode) : $"{ex.Status}";
                return new AlertsDispatcherTestResult { IsSuccess = false, Message = message };
            }
            catch
            {
                // Any other failure, including bad header JSON or a bad URI, returns a generic
                // message.
                return new AlertsDispatcherTestResult { IsSuccess = false, Message = $"Error during processing webhook Follow-up" };
            }
        }

        /// <summary>
        /// For example, 200 gives "200, OK"; 429 gives "429, Too Many Requests" when the enum has
        /// no member for it; 599 gives "Response code: 599".
        /// </summary>
        private static string FormatHttpStatusCode(HttpStatusCode statusCode)
        {
            int statusCodeValue = ((int)statusCode);

            if (Enum.IsDefined(typeof(HttpStatusCode), statusCodeValue))
            {
                return $"{(int)statusCode}, {statusCode}";
            }
            else if (statusCodeValue == 429)
            {
                return $"{statusCodeValue}, Too Many Requests";
            }
            else
            {
                return $"Response code: {statusCodeValue}";
            }
        }
    }
}
