/*
 * Handles agent management requests that arrive over the WebSocket API. Execute parses and
 * validates the JSON request, resolves the target monitor, and gets a client to that monitor's
 * 'MonitorManager' service. It then asks the service whether the request can run, and if so starts
 * the request on a background task. Each failure on this path returns a failed
 * MonitorRequestResponse as JSON text, either serialized directly or built by
 * WebSocketComponentHelper. Exceptions are also reported through EventReportHelper.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.DataContracts;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.Services;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket
{
    public class WebSocketAgentManagementProvider : WebSocketProvider
    {
        private const string AGENT_MANAGEMENT = "agent_management";
        private MonitorCluster _monitorCluster;
        private EventReportHelper _eventReportHelper;
        /// <summary>
        /// Written on each Execute call, so it holds the monitor resolved by the most recent
        /// request and is shared by every caller of this instance.
        /// </summary>
        private MonitorClientModel _targetMonitorModel;
        private IMonitorClientsComponent _monitorClientsComponent;
        private readonly IClusterActionProvider _actionsProvider;

        private readonly WebSocketComponentHelper _webSocketComponentHelper;        

        public WebSocketAgentManagementProvider(WebSocketComponentHelper webSocketComponentHelper, MonitorCluster cluster, IPresetResolver presetResolver)
            : base(presetResolver, LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketAgentManagementProvider"))
        {
            APIName = AGENT_MANAGEMENT;

            _webSocketComponentHelper = webSocketComponentHelper;
            _monitorCluster = cluster;
            _eventReportHelper = new EventReportHelper("MonitorManagement");
            _monitorClientsComponent = ServiceDirector.GetService<IMonitorClientsComponent>();
            _actionsProvider = _monitorCluster.Controller.FindComponent<IClusterActionProvider>();

        }

        protected override object Execute(object query)
        {

            MonitorRequestResponse responseFromGateway;
            IClient<IMonitorManagementService> monitorManagerClient;
            var request = new RequestToMonitor();

            try
            {
                // ValidateRequest can replace the request object through ref, so the typed request
                // it builds is what the rest of this method uses.
                responseFromGateway = ValidateRequest(query, ref request);
                if (responseFromGateway.Status == MonitorRequestResponseStatus.Failed)
                {
                    return JsonConvert.SerializeObject(responseFromGateway);
                }

                _targetMonitorModel = _webSocketComponentHelper.GetTargetMonitorModel(request);
                if (_targetMonitorModel == null)
                {
                    //The requested monitor doesn't exist on the organization
                    return _webSocketComponentHelper.CreateMonitorRequestResponse(MonitorRequestResponseStatus.Failed,
                                     "Target monitor doesn't exist in this organization");
                }

                // Fills the target computer name from the resolved model. A request that supplied
                // only MonitorID therefore still carries the server name into the client lookup
                // and the later calls.
                request.TargetMonitorFullComputerName = _targetMonitorModel.ServrFQDN;

                monitorManagerClient = _webSocketComponentHelper.GetMonitorManagerClient(_monitorCluster, request);
                if (monitorManagerClient == null)
                {
                    return _webSocketComponentHelper.CreateMonitorRequestResponse(MonitorRequestResponseStatus.Failed,
                            "'MonitorManager' monitor of the target monitor is unreachable");
                }

                //There is a 'MonitorManager' and the it's a valid request                
                responseFromGateway = monitorManagerClient.Proxy.CheckIfTheRequestIsPossible(request);
                // The remote MonitorManager decides whether the request can run, and a failed
                // answer goes back to the caller unchanged.
                if (responseFromGateway.Status == MonitorRequestResponseStatus.Failed)
                {
                    return JsonConvert.SerializeObject(responseFromGateway);
                }
                //The request is possible, running it                
                Task t = Task.Run(() => _webSocketComponentHelper.ExecuteQuery(monitorManagerClient, request));
            }
            catch (Exception ex)
            {
                // Exceptions from the lookups, from the remote check or from starting the task are
                // reported with the request's ID and type. They are then turned into a failed
                // response that carries only the exception message.
                _eventReportHelper.ReportMonitorManagementEvent(request.RequestId,
                    request.MonitorRequestType,
                    _monitorCluster.LocalNode,
                    "RequestFailed",
                    "Failed to execute request",
                    ex.ToString());

                return _webSocketComponentHelper.CreateMonitorRequestResponse(MonitorRequestResponseStatus.Failed, ex.Message);
            }            

            // Returns the answer from CheckIfTheRequestIsPossible. The request itself runs on the
            // background task started above, which is not awaited. Its outcome is not part of this
            // response, and its exceptions never reach the catch here.
            return JsonConvert.SerializeObject(responseFromGateway);
        }
        private MonitorRequestResponse ValidateRequest(object query, ref RequestToMonitor request)
        {            
            try
            {
                var errorMessage = string.Empty;

                // A null query becomes empty text, which JObject.Parse rejects. The catch below
                // turns that, a missing RequestType, or a name that is not in MonitorRequestType
                // into a failed response.
                JObject requestJson = JObject.Parse(query?.ToString() ?? "");
                var requestTypeString = requestJson.GetValue("RequestType").ToString();
                // Only SetAgentLogLevel deserializes the JSON into a LogLevelRequestToAgent. For
                // any other type, the request passed in by the caller is validated unchanged.
                if ((MonitorRequestType)Enum.Parse(typeof(MonitorRequestType), requestTypeString) == MonitorRequestType.SetAgentLogLevel)
                {
                    request = requestJson.ToObject<LogLevelRequestToAgent>();
                }

                if (!ValidateInput(request, out errorMessage))
                {
                    return new MonitorRequestResponse
                    {
                        Status = MonitorRequestResponseStatus.Failed,
                        Error = errorMessage
                    };
                }
            }
            catch (Exception ex)
            {
                _eventReportHelper.ReportMonitorManagementEvent(string.Empty,
                    MonitorRequestType.Unknown,
                    _monitorCluster.LocalNode,
                    "WrongRequestReceived",
                    "Bad request was recieved",
                    ex.ToString());

                // Unlike Execute's handler, this response carries the full exception text,
                // including the stack trace.
                return new MonitorRequestResponse
                {
                    Status = MonitorRequestResponseStatus.Failed,
                    Error = ex.ToString()
                };
            }

            return new MonitorRequestResponse
            {
                Status = MonitorRequestResponseStatus.Success
            };
        }

        private bool ValidateInput(RequestToMonitor request, out string error)
        {
            error = string.Empty;

            // The checks run in order and only the first failing one sets the error. A request
            // must supply at least one of the two monitor identifiers.
            if (string.IsNullOrEmpty(request.TargetMonitorFullComputerName) && string.IsNullOrEmpty(request.MonitorID))
            {
                error = "'MonitorID' or 'TargetMonitorFullComputerName' should be supplied";
            }
            else if (request.MonitorRequestType.ToString() == string.Empty)
            {
                error = "'MonitorRequestType' can't be empty";
            }
            else if (request.MonitorRequestType == MonitorRequestType.SetLogLevel)
            {
                // The cast throws if the request is not a LogLevelRequest, and a null LogLevel
                // throws at ToUpper. Both exceptions reach ValidateRequest's catch and become a
                // failed response. The level is upper-cased before the check, so "debug" is tested
                // as "DEBUG".
                var logLevelRequest = (LogLevelRequest)request;
                if (!_webSocketComponentHelper.IsValidLogLevel(logLevelRequest.LogLevel.ToUpper()))
                {
                    error = "The 'LogLevel' value can only be one of the following values:  ALL, VERBOSE, DEBUG, INFO, WARN, ERROR, or FATAL: [A-Za-z0-9_.-]{1,253}";
                }
            }

            // Any non-empty error marks the request as invalid, and the text goes back to the
            // caller through the out parameter.
            if (error != string.Empty)
            {
                return false;
            }

            return true;
        }



    }
}
