/*
 * Runs monitor management actions by turning an action's properties into a typed request and
 * sending it to the monitor manager service on the local cluster node. Run builds the request,
 * forwards it and treats an Error status as a failure. Any exception is logged and then rethrown
 * wrapped with the action title. The Command property picks the request kind: capacity, log-level
 * and DNS requests carry extra fields, and any other command gets a plain request. The target
 * monitor is given by client id and resolved to its server FQDN through the monitor clients model.
 */
using System;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Instructions
{
    public class MonitorManagementActionsHandler : EngineActionHandler
    {
        /// <summary>
        /// Logger named after the declaring type and shared by every instance.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public MonitorManagementActionsHandler() : base()
        {
        }

        public override void Run(paAction oAction)
        {
            try
            {
                var requestToMonitor = GetRequestToMonitor(oAction);
                var requestResponse = ForwardToMonitor(requestToMonitor);

                // An Error status becomes an exception, which the catch below also logs and wraps,
                // so callers see the outer message with this one as its InnerException.
                if (requestResponse.Status == MonitorRequestResponseStatus.Error)
                {
                    throw new Exception($"Failed to run {oAction.Title} action - {requestResponse.Error}");
                }
            }
            catch (Exception ex)
            {
                log.Error($"Failed to run {oAction.Title} action. exp:{ex.Message}");
                throw new Exception($"Failed to run {oAction.Title} action", ex);
            }
        }

        /// <summary>
        /// Asks the monitor manager whether the request is possible and forwards it only when the
        /// status is Success. It returns the check's response, not anything from the forward call,
        /// so a non-Success status means nothing was sent, and only Error makes Run fail.
        /// </summary>
        internal MonitorRequestResponse ForwardToMonitor(RequestToMonitor requestToMonitor)
        {
            var clusterController = ServiceDirector.TryGetService<IClusterController>();
            var monitorManager = clusterController.Cluster.LocalNode.GetOrCreateClient<IMonitorManagementService>("MonitorManagerService", true);

            var requestResponse = monitorManager.Proxy.CheckIfTheRequestIsPossible(requestToMonitor);
            if (requestResponse.Status == MonitorRequestResponseStatus.Success)
            {
                monitorManager.Proxy.ForwardRequestToMonitor(requestToMonitor);
            }

            return requestResponse;
        }
        private RequestToMonitor GetRequestToMonitor(paAction currentAction)
        {
            var commandStr = currentAction.GetProperty("Command").ToString();
            // Enum.Parse matches the Command text case-sensitively to a MonitorRequestType member
            // name and throws if none matches.
            var monitorCommandType = (MonitorRequestType)Enum.Parse(typeof(MonitorRequestType), commandStr);
            var targetMonitorID = currentAction.GetProperty("TargetMonitorNodeID") as string;
            var targetMonitorFullComputerName = GetTargetMonitorFullComputerName(targetMonitorID);

            // A new GUID is made on every call, so each request gets its own RequestId.
            var requestId = Guid.NewGuid().ToString();
            switch (monitorCommandType)
            {
                case MonitorRequestType.ChangeCapacityDuringRuntime:
                    // Capacity must be stored as a string holding an integer, or int.Parse throws.
                    var capacity = int.Parse(currentAction.GetProperty("Capacity") as string);
                    return new CapacityRequestToMonitor()
                    {
                        TargetMonitorFullComputerName = targetMonitorFullComputerName,
                        MonitorRequestType = monitorCommandType,
                        Capacity = capacity,
                        RequestId = requestId
                    };
                case MonitorRequestType.ChangeLogLevel:
                    // retrieve remediation service url
                    const string REMEDIATION_SERVICE_KEY = "RemediationLogUploaderK8sService";
                    string remediationUploaderUrl = null;

                    // The null-conditional chain yields a bool? that is null if any link is
                    // missing, hence the == true test. If the lookup fails, remediationUploaderUrl
                    // stays null and the request is still built with it.
                    var remediationServiceIsaAvailable = ZalriVioSession.Current?.OrganizationContext?.OrgInfo?.ServicesUrl?.TryGetValue(REMEDIATION_SERVICE_KEY, out remediationUploaderUrl);
                    if (remediationServiceIsaAvailable == true)
                    {
                        log.Debug($"function={nameof(GetRequestToMonitor)} {nameof(MonitorRequestType.ChangeLogLevel)} retrieved " + REMEDIATION_SERVICE_KEY + " from service discovery: " + remediationUploaderUrl);
                    }
                    else
                    {
                        log.Error($"function={nameof(GetRequestToMonitor)} {nameof(MonitorRequestType.ChangeLogLevel)} failed to get {REMEDIATION_SERVICE_KEY} from service discovery");
                    }
                    var logLevel = currentAction.GetProperty("LogLevel") as string;
                    // LogDuration is unboxed directly, so the property must hold a boxed int.
                    var logDuration = (int)currentAction.GetProperty("LogDuration");
                    var loggers = currentAction.GetProperty("Loggers") as string;
                    var encryptedRequestId = currentAction.GetProperty("EncryptedRequestId") as string;

                    return new LogLevelRequest()
                    {
                        TargetMonitorFullComputerName = targetMonitorFullComputerName,
                        MonitorRequestType = monitorCommandType,
                        LogLevel = logLevel,
                        LogDuration = logDuration,
                        Loggers = loggers,
                        RequestId = requestId,
                        EncryptedRequestId = encryptedRequestId,
                        RemediationUploaderUrl = remediationUploaderUrl
                    };

                case MonitorRequestType.SetDNS:
                    var publicDNSName = currentAction.GetProperty("PublicDNSName") as string;
                    return new SetDNSRequestToMonitor
                    {
                        TargetMonitorFullComputerName = targetMonitorFullComputerName,
                        MonitorRequestType = monitorCommandType,
                        PublicDNSName = publicDNSName,
                        RequestId = requestId
                    };
                // Commands that need no extra fields get a base RequestToMonitor.
                default:
                    return new RequestToMonitor
                    {
                        TargetMonitorFullComputerName = targetMonitorFullComputerName,
                        MonitorRequestType = monitorCommandType,
                        RequestId = requestId
                    };
            }
        }

        /// <summary>
        /// Compares client ids case-insensitively through ToLower and returns the matching client's
        /// ServrFQDN, or an empty string when no client matches. targetMonitorClientId must be
        /// non-null, since ToLower is called on it.
        /// </summary>
        private string GetTargetMonitorFullComputerName(string targetMonitorClientId)
        {
            var monitorClients = ServiceDirector.GetService<IMonitorClientsComponent>().Model;
            var targetMonitorClient =
                monitorClients.FirstOrDefault(model => model.ClientId.ToLower() == targetMonitorClientId.ToLower());
            if (targetMonitorClient != null)
            {
                return targetMonitorClient.ServrFQDN;
            }

            return string.Empty;
        }
    }
}
