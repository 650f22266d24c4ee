/*
 * Runs webhook follow-up actions for incidents. Dispatch writes an audit entry, builds an HTTP
 * request whose URL, headers and body are filled from a template with the incident's values, and
 * sends it. It then optionally stores the response and re-inserts the audit entry with its final
 * status. Test builds the same request from the dispatcher's own properties with an empty value
 * map and reports a success flag and status text. CreateHttpRequest is shared by both paths and
 * writes the body before returning, so callers only need to read the response.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Logging.SyslogFormat;
using CalnoRix.ZalriVio.Client.StorageServices;
using CalnoRix.ZalriVio.Client.Incidents.UserTemplateTransformer;
using CalnoRix.ZalriVio.Client.StressSettings;
using Auditing;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.Core.Services;
using CalnoRix.Core.Auditing;
using CalnoRix.Core.WebServices;
using CalnoRix.Core.WebServices.ArtifactoryService;
using CalnoRix.Configuration.Lib.Interfaces;
using System.Collections.Generic;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// A class that Handle Incidents publishing
    /// </summary>
    public partial class IncidentWebHookDispatcher : IAlertsDispatcher, IAlertsDispatcherTester
    {
        /// <summary>
        /// A malformed webHookUri makes new Uri throw before anything is inserted, and Dispatch
        /// then has no entry to mark as failed. The URL recorded is the raw property value, not the
        /// one with variables filled in.
        /// </summary>
        public async Task<ActionAuditLogEntry> LogActionPublishWebHook(TriggerAction action, string actionLocation)
        {
            var webHookUri = action.Properties["webHookUri"].Value;
            var uri = new Uri(webHookUri);
            var id = Guid.NewGuid();

            // The audit id and ActionId are two separate fresh GUIDs. The entry is inserted here
            // and inserted again by LogActionUpdate with its final status.
            var actionLogEntryPublish = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(id.ToString(), "Send RESTFul API Request");
            actionLogEntryPublish.ActionId = Guid.NewGuid().ToString();
            actionLogEntryPublish.ObjectType = "FollowUp";
            actionLogEntryPublish.ObjectGuid = action.TriggerActionID ?? string.Empty;
            actionLogEntryPublish.ObjectFolderPath = actionLocation;
            actionLogEntryPublish.ObjectName = action.Name ?? string.Empty;
            actionLogEntryPublish.AuditsCount = 1;
            actionLogEntryPublish.Origin = "Automated Actions";

            var webHookHttpMethod = action.Properties["webHookHttpMethod"].Value.ToUpper();
            Dictionary<string, object> AttrsToCreateLogDetailsObject = new Dictionary<string, object>
            {
                { "Method", webHookHttpMethod },
                { "URL", uri.AbsoluteUri }
            };

            actionLogEntryPublish.Details = new AuditObjectDetails(AttrsToCreateLogDetailsObject);
            await AuditLogService.InsertLogEntry(actionLogEntryPublish);
            return actionLogEntryPublish;
        }

        /// <summary>
        /// Sets the status on the existing entry and inserts it again. A null entry, as when
        /// LogActionPublishWebHook threw, is ignored.
        /// </summary>
        public async Task LogActionUpdate(ActionAuditLogEntry actionLogEntry, ActionStatus status)
        {
            if (actionLogEntry != null)
            {
                actionLogEntry.Status = status;
                await AuditLogService.InsertLogEntry(actionLogEntry);
            }
        }

        ///<inheritdoc/>
        public async Task Dispatch(TriggerAction action, IncidentRecordView recordView, ActionRunMode actionRunMode)
        {
            ActionAuditLogEntry actionLogEntry = null;
            var actionLocation = recordView.Record.sFolderPath;

            try
            {
                // This section will log the actual Follow Up Action itself
                actionLogEntry = await LogActionPublishWebHook(action, actionLocation);

                var transformer = new IncidentUserTemplateTransformer(recordView);
                // Sends the RESTFul API Request
                var webReq = await CreateHttpRequest(action, transformer);
                // GetResponse throws WebException for error status codes. Such responses skip
                // SaveResponse and end in the catch with ActionStatus.Error.
                var response = (HttpWebResponse) webReq.GetResponse();
                SaveResponse(action, response);
                await LogActionUpdate(actionLogEntry, ActionStatus.Completed);
            }
            catch (Exception e)
            {
                // Every failure is logged and swallowed. The audit entry is marked Error only if
                // it was created, so a failure while creating it leaves no error entry.
                var errorDescription = $@"Unexpected error occurred during processing webhook follow up.
{sxEventLog.GetExceptionDescription(e)}";
                _logger.ErrorFormat(errorDescription);
                if (actionLogEntry != null)
                {
                    actionLogEntry.ErrorMessage = e.Message;
                    await LogActionUpdate(actionLogEntry, ActionStatus.Error);
                }
            }
        }
        /// <inheritdoc/>
        public async Task<AlertsDispatcherTestResult> Test()
        {
            try
            {
                var transformer = new TestUserTemplateTransformer(new Dictionary<string, string>());
                // The dispatcher itself serves as the IAction, so the test uses its own URI,
                // method, template and logResponse setting, with an empty map for the template
                // placeholders.
                var webReq = await CreateHttpRequest(this, transformer);

                var response = (HttpWebResponse)await webReq.GetResponseAsync();
                SaveResponse(this, response);
                return new AlertsDispatcherTestResult
                {
                    IsSuccess = true,
                    Message = GetStatusName(response.StatusCode)
                };
            }
            catch(WebException e)
            {
                // For an HTTP error response the message reads like "NotFound - 404". With no
                // response, such as a name resolution failure, it is the WebExceptionStatus name.
                var errorMessage = e.Response is HttpWebResponse errorResponse ? GetStatusName(errorResponse.StatusCode) : $@"{e.Status}";
                return new AlertsDispatcherTestResult
                {
                    IsSuccess = false,
                    Message = errorMessage
                };
            }
            catch
            {
                return new AlertsDispatcherTestResult
                {
                    IsSuccess = false,
                    Message = "Error during processing webhook Follow-up"
                };
            }
        }

        /// <summary>
        /// Order matters: URL, proxy and method are set first, then headers. The body is written
        /// last, because opening the request stream fixes the headers.
        /// </summary>
        private static async Task<HttpWebRequest> CreateHttpRequest(IAction action, UserTemplateTransformerBase transformer)
        {
            var webHookUri = action.Properties["webHookUri"].Value;
            var webHookUriWithFilledVariables = transformer.FillWebHookVariablesForUri(webHookUri);
            var webReq = WebRequest.CreateHttp(webHookUriWithFilledVariables);

            // The controller's proxy is applied unless the configuration is a ClientConfiguration
            // with Artifactory services active. Any other configuration type also gets the proxy.
            if (!(CalnoRixConfigurationManager.ConfigurationService.ConfigurationObject is ClientConfiguration clientConfiguration) || !clientConfiguration.IsArtifactoryServicesActive)
            {
                webReq.Proxy = WebServicesController.Controller.ApplyProxySettings(webHookUriWithFilledVariables.OriginalString);
            }
            webReq.Method = action.Properties["webHookHttpMethod"].Value.ToUpper();
            var template = AlertsFactory.Current.ConsoleEngine.EmailTemplateManager.GetTemplateById(action.TemplateId);
            var headers = transformer.GetFilledHttpHeaders(template);
            webReq.SetHttpHeaders(headers.GetEnumerable());
            var body = transformer.GetFilledTemplateBody(template);
            // The body is ASCII-encoded, one byte per character, so ContentLength matches the
            // requestBodySize logged below.
            await WirteRequestData(webReq, Encoding.ASCII.GetBytes(body));

            var logDescription = new[]
            {
                $@"eventName=webhookRequest",
                $@"triggerActionId={action.TriggerActionID}",
                $@"triggerActionName={action.FriendlyName}",
                $@"requestUrl={webHookUriWithFilledVariables}",
                $@"requestMethod={webReq.Method}",
                $@"requestHeaders={headers}",
                $@"requestBodySize={body.Length}"
            };

            _logger.Debug(string.Join(" ", logDescription));
            return webReq;
        }

        private static async Task WirteRequestData(HttpWebRequest webReq, byte[] data)
        {
            // GET requests get no body and no ContentLength. Every other method writes the data,
            // even when it is empty.
            if (webReq.Method != HttpMethod.Get.Method)
            {
                webReq.ContentLength = data.Length;
                using (var stream = await webReq.GetRequestStreamAsync())
                {
                    await stream.WriteAsync(data, 0, data.Length);
                }
            }
        }

        private static void SaveResponse(IAction action, HttpWebResponse response)
        {
            // The logResponse property is cast to bool. When it is true, the full response is
            // appended under the trigger action's id.
            if ((bool)action.Properties["logResponse"])
            {
                DispatchingResultsDataStorage.Current.AppendFullFollowUpResult(action.TriggerActionID, response);
            }
        }

        private static string GetStatusName(HttpStatusCode code)
        {
            // HttpStatusCode.OK gives "OK - 200".
            return $"{code} - {(int)code}";
        }

    }
}
