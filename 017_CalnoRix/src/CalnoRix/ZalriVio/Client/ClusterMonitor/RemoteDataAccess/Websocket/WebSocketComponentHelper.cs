using System;
using System.Linq;
using Newtonsoft.Json;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket
{
    /// <summary>
    /// What the monitor- and agent-management APIs share: finding the target monitor, reaching
    /// the monitor-management service through the local node, and shaping the answer.
    /// </summary>
    public class WebSocketComponentHelper
    {
        /// <summary>
        /// The monitor named by the request's MonitorID, else by its full computer name; null when
        /// the organisation has no such monitor.
        /// </summary>
        public MonitorClientModel GetTargetMonitorModel(RequestToMonitor request)
        {
            var monitors = ServiceDirector.GetService<IMonitorClientsComponent>().Model;
            if (!string.IsNullOrEmpty(request.MonitorID))
                return monitors.FirstOrDefault(m => string.Equals(m.ClientId, request.MonitorID, StringComparison.OrdinalIgnoreCase));

            return monitors.FirstOrDefault(m => string.Equals(m.ServrFQDN, request.TargetMonitorFullComputerName, StringComparison.OrdinalIgnoreCase));
        }

        public IClient<IMonitorManagementService> GetMonitorManagerClient(MonitorCluster cluster, RequestToMonitor request)
        {
            return cluster.LocalNode.GetOrCreateClient<IMonitorManagementService>(ClusterNode.relMonitorManagerService, true);
        }

        public void ExecuteQuery(IClient<IMonitorManagementService> monitorManagerClient, RequestToMonitor request)
        {
            monitorManagerClient.Proxy.ForwardRequestToMonitor(request);
        }

        public string CreateMonitorRequestResponse(MonitorRequestResponseStatus status, string error)
        {
            return JsonConvert.SerializeObject(new MonitorRequestResponse { Status = status, Error = error });
        }

        public bool IsValidLogLevel(string logLevel) => RemediationLogManager.IsValidLogLevel(logLevel);
    }
}
