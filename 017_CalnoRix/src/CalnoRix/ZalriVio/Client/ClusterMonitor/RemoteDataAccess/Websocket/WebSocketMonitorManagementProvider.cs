/*
 * Handles monitor management requests that arrive as JSON over a websocket API. Execute first
 * calls ReadStringToRequestToMonitor, which reads the request type, runs the organization
 * remediation permission check for every type except three non-remediation ones, deserializes the
 * JSON into the matching request subtype and validates its fields. Execute then resolves the
 * target monitor model and its MonitorManager client and asks that client whether the request is
 * possible. It then starts the query on a background task without waiting for it. Each failure
 * path returns a failure response instead of throwing.
 */
using System;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using Newtonsoft.Json.Linq;
using CalnoRix.Services;
using System.Text.RegularExpressions;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.DataContracts;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.Presets;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket
{
    public class WebSocketMonitorManagementProvider : WebSocketProvider
    {
        private const string AUTH_API = "monitor_management";

        private EventReportHelper _eventReportHelper;
        private readonly WebSocketComponentHelper _websocketComponentHelper;
        private global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster _monitorCluster;
        private IMonitorClientsComponent _monitorClientsComponent;
        /// <summary>
        /// Overwritten on each Execute call with the model for that request, so it is shared
        /// instance state rather than per-call state.
        /// </summary>
        private global::ZalriVio.ConfigurationModels.Models.MonitorClients.MonitorClientModel _targetSMONClient;

        public WebSocketMonitorManagementProvider(WebSocketComponentHelper webSocketComponentHelper, MonitorCluster cluster, IPresetResolver presetResolver) : base(presetResolver, LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketMonitorManagementProvider"))
        {
            APIName = AUTH_API;
            _websocketComponentHelper = webSocketComponentHelper;
            _monitorCluster = cluster;
            _eventReportHelper = new EventReportHelper("MonitorManagement");
            _monitorClientsComponent = ServiceDirector.GetService<IMonitorClientsComponent>();
        }


        /// <summary>
        /// Returns the serialized result of CheckIfTheRequestIsPossible once the request is
        /// accepted; the query runs afterwards, so the caller learns only whether it was accepted,
        /// not how it ended.
        /// </summary>
        protected override object Execute(object query)
        {
            MonitorRequestResponse response = null;
            // Starts as an empty base request so the catch block can read RequestId and
            // MonitorRequestType even if parsing never replaced it.
            RequestToMonitor requestToMonitor = new RequestToMonitor();
            try
                {
                // Passed by ref so the parser can swap in the deserialized subtype; parse,
                // permission and validation errors come back as a Failure status, not as
                // exceptions.
                response = ReadStringToRequestToMonitor(query, ref requestToMonitor);
                if (response.Status == MonitorRequestResponseStatus.Failure)
                {
                    return JsonConvert.SerializeObject(response);
                }

                _targetSMONClient = _websocketComponentHelper.GetTargetMonitorModel(requestToMonitor);

                if (_targetSMONClient == null)
                {
                    return _websocketComponentHelper.CreateMonitorRequestResponse(MonitorRequestResponseStatus.Failure, "Target monitor doesn't exist in this organization");
                }

                // Fills in or replaces the caller's name with the FQDN of the resolved model,
                // which matters when only MonitorID was sent.
                requestToMonitor.TargetMonitorFullComputerName = _targetSMONClient.ServrFQDN;


                var monitorManagerClient = _websocketComponentHelper.GetMonitorManagerClient(_monitorCluster, requestToMonitor);
                if (monitorManagerClient == null)
                {
                    return _websocketComponentHelper.CreateMonitorRequestResponse(MonitorRequestResponseStatus.Failure, "'MonitorManager' monitor of the target monitor is unreachable");
                }

                response = monitorManagerClient.Proxy.CheckIfTheRequestIsPossible(requestToMonitor);
                if (response.Status == MonitorRequestResponseStatus.Failure)
                {
                    return JsonConvert.SerializeObject(response);
                }

                // Not awaited, so Execute returns at once with the acceptance response, and
                // exceptions thrown inside ExecuteQuery do not reach the catch below.
                var triggerTask = Task.Run(() =>
                {
                    _websocketComponentHelper.ExecuteQuery(monitorManagerClient, requestToMonitor);
                });
            }
            catch (Exception e)
            {
                // Reached by failures after parsing, such as the lookups or the proxy call, since
                // ReadStringToRequestToMonitor catches its own exceptions.
                _eventReportHelper.ReportMonitorManagementEvent(
                    requestToMonitor.RequestId,
                    requestToMonitor.MonitorRequestType,
                    _monitorCluster.LocalNode,
                    "RequestFailed",
                    "Failed to execute request",
                    e.ToString());

                return _websocketComponentHelper.CreateMonitorRequestResponse(MonitorRequestResponseStatus.Failure, e.Message);
            }

            return JsonConvert.SerializeObject(response);
        }


        /// <summary>
        /// Returns Failure when the organization's advanced settings can't be read or
        /// IsMonitorMgmtAllowed is false; a Default status means the caller may go on.
        /// </summary>
        private MonitorRequestResponse CheckIfUserHasPermissionToExecuteRemediation()
        {
            var remediationPremissionsComponent = ServiceDirector.GetService<IAdvancedSettingsComponent>();
            var OrgSetRemediationPermissions = remediationPremissionsComponent.Object;

            if (OrgSetRemediationPermissions == null)
            {
                return new MonitorRequestResponse
                {
                    Status = MonitorRequestResponseStatus.Failure,
                    Error = "Can not read this organization remediation permissions"
                };
            }

            if (OrgSetRemediationPermissions != null && OrgSetRemediationPermissions.IsMonitorMgmtAllowed == false)
            {
                return new MonitorRequestResponse
                {
                    Status = MonitorRequestResponseStatus.Failure,
                    Error = "This organization does not have remediation permissions"
                };
            }
            return new MonitorRequestResponse
            {
                Status = MonitorRequestResponseStatus.Default,
            };
        }

        /// <summary>
        /// Only these three types skip the remediation permission check; any other enum value
        /// counts as remediation.
        /// </summary>
        private bool CheckIfRequestIsNonRemediation(MonitorRequestType Type)
        {
            if (Type == MonitorRequestType.SetLogLevel
                    || Type == MonitorRequestType.UploadDiagnostics
                    || Type == MonitorRequestType.SetLogLevelClient
                )
            {
                return true;
            }
            return false;
        }

        private MonitorRequestResponse ReadStringToRequestToMonitor(object query, ref RequestToMonitor requestToMonitor)
        {
            string error = string.Empty;
            try
            {
                // A null query becomes an empty string, which JObject.Parse rejects; that, a
                // missing RequestType (value is null) or an unknown name all land in the catch
                // below as a Failure.
                var jObj = JObject.Parse(query?.ToString() ?? "");
                var value = jObj.GetValue("RequestType");

                string auxRequestType = value.ToString();
                // Enum.Parse is case-sensitive here, so "setloglevel" fails while "SetLogLevel"
                // succeeds.
                var requestTypeExist = Enum.Parse(typeof(MonitorRequestType), auxRequestType);
                MonitorRequestType t = (MonitorRequestType)requestTypeExist;
                bool isRemediationRequest = !CheckIfRequestIsNonRemediation(t);

                if (isRemediationRequest)
                {
                    var response = CheckIfUserHasPermissionToExecuteRemediation();
                    if (response.Status == MonitorRequestResponseStatus.Failure)
                    {
                        return response;
                    }
                }

                // Gives the object the subtype for its type so the type-specific fields exist for
                // the casts in CheckAuthenticationParamters; unlisted types get the base class.
                switch (t)
                {
                    case MonitorRequestType.ChangeRecordsCapacity:
                        requestToMonitor = jObj.ToObject<CapacityRequestToMonitor>();
                        break;
                    case MonitorRequestType.SetLogLevel:
                        requestToMonitor = jObj.ToObject<LogLevelRequest>();
                        break;
                    case MonitorRequestType.SetLogLevelClient:
                        requestToMonitor = jObj.ToObject<LogLevelRequestToAgent>();
                        break;
                    case MonitorRequestType.SetDNS:
                        requestToMonitor = jObj.ToObject<SetDNSRequestToMonitor>();
                        break;
                    case MonitorRequestType.UploadDiagnostics:
                        requestToMonitor = jObj.ToObject<UploadRequest>();
                        break;
                    case MonitorRequestType.SetGcServerMode:
                        requestToMonitor = jObj.ToObject<GcServerModeRequestToMonitor>();
                        break;
                    default:
                        requestToMonitor = jObj.ToObject<RequestToMonitor>();
                        break;
                }

                bool CheckResponse = CheckAuthenticationParamters(requestToMonitor, out error);
                if (!CheckResponse)
                {
                    return new MonitorRequestResponse
                    {
                        Status = MonitorRequestResponseStatus.Failure,
                        Error = error
                    };
                }
            }
            catch (Exception e)
            {
                _eventReportHelper.ReportMonitorManagementEvent(
                    string.Empty,
                    MonitorRequestType.NoRequest,
                    _monitorCluster.LocalNode,
                    "WrongRequestReceived",
                    "Bad request was recieved",
                    e.ToString());

                // The Error carries the full exception text with its stack trace, while Execute's
                // catch sends only the message.
                return new MonitorRequestResponse
                {
                    Status = MonitorRequestResponseStatus.Failure,
                    Error = e.ToString()
                };
            }
            return new MonitorRequestResponse
            {
                Status = MonitorRequestResponseStatus.Default,
            };
        }


        /// <summary>
        /// Each later check overwrites errorDescription, so only the last failing message is
        /// reported. The casts assume the subtype chosen by the switch in
        /// ReadStringToRequestToMonitor; a mismatch or null field throws, and that method's catch
        /// turns it into a Failure.
        /// </summary>
        private bool CheckAuthenticationParamters(RequestToMonitor requestToMonitor, out string errorDescription)
        {
            errorDescription = string.Empty;

            // Either identifier suffices; only both missing is rejected, and this is the one check
            // that returns at once.
            if (string.IsNullOrEmpty(requestToMonitor.TargetMonitorFullComputerName))
            {
                if (string.IsNullOrEmpty(requestToMonitor.MonitorID))
                {
                    errorDescription = "'MonitorID' or 'TargetMonitorFullComputerName' should be supplied";
                    return false;
                }
            }

            if (requestToMonitor.MonitorRequestType.ToString() == string.Empty)
            {
                errorDescription = "'MonitorRequestType' can't be empty";
            }

            if (requestToMonitor.MonitorRequestType == MonitorRequestType.ChangeRecordsCapacity)
            {
                // Bounds are inclusive: 0 and 5000 pass, -1 and 5001 fail.
                if (!(((CapacityRequestToMonitor)requestToMonitor).Capacity >= 0 && ((CapacityRequestToMonitor)requestToMonitor).Capacity <= 5000))
                {
                    errorDescription = "The 'Capacity' value can be between 0 and 5000";
                }
            }

            if (requestToMonitor.MonitorRequestType == MonitorRequestType.SetLogLevel)
            {
                if (!_websocketComponentHelper.IsValidLogLevel(((LogLevelRequest)requestToMonitor).LogLevel.ToUpper()))
                {
                    errorDescription = "The 'LogLevel' value can only be one of the following values:  ALL, VERBOSE, DEBUG, INFO, WARN, ERROR, or FATAL: [A-Za-z0-9_.-]{1,253}";
                }
            }

            if (requestToMonitor.MonitorRequestType == MonitorRequestType.SetDNS)
            {
                // The anchors make the whole name match: "node-1.local" passes, while an empty
                // string, a space or more than 253 characters fails.
                if (!CheckIFStringMatchARegex(((SetDNSRequestToMonitor)requestToMonitor).PublicDNSName, "^[A-Za-z0-9_.-]{1,253}$"))
                {
                    errorDescription = "The 'PublicDNSName' value does not match the following regular expression: [A-Za-z0-9_.-]{1,253}";
                }
            }

            if (errorDescription != string.Empty)
            {
                return false;
            }
            return true;
        }


        private bool CheckIFStringMatchARegex(string valueToCheck, string regex)
        {
            return Regex.Match(valueToCheck, regex, RegexOptions.IgnoreCase).Success;
        }
    }
}
