/*
 * Engine-side handler that turns an action into a request for a monitor node and sends it through
 * the local cluster node's monitor management service. Run builds the request from the action's
 * properties, submits it, and turns a Failed status into an exception. Every failure is logged and
 * rethrown, wrapped with the action title. Submission asks the service whether the request is
 * possible and forwards it only on Success, returning that answer either way. The Command property
 * decides which request subclass and extra fields are filled.
 */
using System;
using System.Linq;
using System.Diagnostics;

using CalnoRix.NE.Hooks;
using CalnoRix.General;

using CalnoRix.Remote.Action;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Instructions
{
    public class MonitorManagementActionsHandler : EngineActionHandler
    {
        public MonitorManagementActionsHandler():base()
        {
        }

        public override void Run(paAction oAction)
        {
            try
            {
                RequestToMonitor requestToMonitor = GetRequestToMonitor(oAction);
                MonitorRequestResponse requestResponse = SubmitMonitorRequest(requestToMonitor);
                // Only a Failed status raises here, and the response's Error text goes into the
                // message.
                if (requestResponse.Status == MonitorRequestResponseStatus.Failed)
                {
                    throw new Exception($"Failed to run {oAction.Title} action - {requestResponse.Error}");
                }
            }
            catch (Exception exc)
            {
                log.Error($"Failed to run {oAction.Title} action. exp:{exc.Message}");
                // The original exception, including the one thrown just above, is kept as
                // InnerException, so callers still see the cause.
                throw new Exception($"Failed to run {oAction.Title} action", exc);
            }
        }

        internal MonitorRequestResponse SubmitMonitorRequest(RequestToMonitor requestToMonitor)
        {
            var clusterMonitor = ServiceDirector.TryGetService<IClusterController>().Cluster.LocalNode;
            var client = clusterMonitor.GetOrCreateClient<IMonitorManagementService>("MonitorManagerService", true);
            MonitorRequestResponse requestResponse = client.Proxy.CheckIfTheRequestIsPossible(requestToMonitor);
            // Forwarding happens only after a Success check, so a rejected request is never sent;
            // the check's response is what gets returned.
            if(requestResponse.Status == MonitorRequestResponseStatus.Success)
            {
                client.Proxy.ForwardRequestToMonitor(requestToMonitor);
            }
            return requestResponse;
        }

        private RequestToMonitor GetRequestToMonitor(paAction oAction)
        {
            // Command must hold a MonitorRequestType name or value: a missing Command makes
            // ToString throw, an unknown one makes Enum.Parse throw, and Run wraps either
            // exception.
            String maa = oAction.GetProperty("Command").ToString();
            var monitorRequestType = (MonitorRequestType)Enum.Parse(typeof(MonitorRequestType), maa);
            string TargetFullComputerName = oAction.GetProperty("TargetMonitorNodeID") as string;
            // Resolved before the switch, so every request type carries the monitor's FQDN, or an
            // empty string when no monitor matches.
            var monitorFullComputerName = GetMonitorFullComputerName(TargetFullComputerName);
            // Each request gets a fresh GUID string as its RequestId.
            var requestId = Guid.NewGuid().ToString();

            switch (monitorRequestType)
            {
                case MonitorRequestType.Capacity:
                    // Capacity is read as a string and parsed, so a missing or non-numeric value
                    // throws.
                    int cap = int.Parse(oAction.GetProperty("Capacity") as string);
                    return new CapacityRequestToMonitor()
                    {
                        TargetMonitorFullComputerName = monitorFullComputerName,
                        MonitorRequestType = monitorRequestType,
                        Capacity = cap,
                        RequestId = requestId,
                    };
                case MonitorRequestType.ChangeLogLevel:
                    // The uploader URL stays null when the service discovery entry is missing; the
                    // request is still built and sent.
                    string remUploaderUrl = null;
                    var session = ZalriVioSession.Current;
                    if (session?.OrganizationContext?.OrgInfo?.ServicesUrl != null
                        && session.OrganizationContext.OrgInfo.ServicesUrl.TryGetValue("RemediationLogUploaderK8sService", out remUploaderUrl))
                    {
                        log.Debug($"function=GetRequestToMonitor ChangeLogLevel retrieved RemediationLogUploaderK8sService from service discovery: {remUploaderUrl}");
                    }
                    else
                    {
                        log.Error("function=GetRequestToMonitor ChangeLogLevel failed to get RemediationLogUploaderK8sService from service discovery");
                    }

                    string logLevel = oAction.GetProperty("LogLevel") as string;
                    // LogDuration is unboxed directly, so it must be stored as an int, unlike
                    // Capacity, which is parsed from a string.
                    int logDuration = (int)oAction.GetProperty("LogDuration");
                    string loggers = oAction.GetProperty("Loggers") as string;
                    string encryptedRequestId = oAction.GetProperty("EncryptedRequestId") as string;

                    return new LogLevelRequest()
                    {
                        TargetMonitorFullComputerName = monitorFullComputerName,
                        MonitorRequestType = monitorRequestType,
                        LogLevel = logLevel,
                        LogDuration = logDuration,
                        Loggers = loggers,
                        RequestId = requestId,
                        EncryptedRequestId = encryptedRequestId,
                        RemediationUploaderUrl = remUploaderUrl
                    };
                case MonitorRequestType.SetDNS:
                    string PublicDNSName = oAction.GetProperty("PublicDNSName") as string;
                    return new SetDNSRequestToMonitor()
                    {
                        TargetMonitorFullComputerName = monitorFullComputerName,
                        MonitorRequestType = monitorRequestType,
                        PublicDNSName = PublicDNSName,
                        RequestId = requestId,
                    };
                // Any other request type gets a plain request carrying only the target, type and
                // id.
                default:
                    return new RequestToMonitor()
                    {
                        TargetMonitorFullComputerName = monitorFullComputerName,
                        MonitorRequestType = monitorRequestType,
                        RequestId = requestId
                    };
            }
        }

        private string GetMonitorFullComputerName(string monitorId)
        {
            // Matches the monitor by ClientId, case-insensitively through ToLower; the first match
            // wins.
            var monitor = ServiceDirector.GetService<IMonitorClientsComponent>().Model.FirstOrDefault(x => x.ClientId.ToLower() == monitorId.ToLower());
            return monitor?.ServrFQDN ?? string.Empty;
        }
    }
}
