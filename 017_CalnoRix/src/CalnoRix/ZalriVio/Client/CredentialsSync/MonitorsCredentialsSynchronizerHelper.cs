/*
 * Collects credential status reports from the other monitor nodes of the site and works out which
 * credential IDs a monitor holds out of date. GetOtherMonitorsCredentialsStatus queries each site
 * node through its synchronizer service proxy and keys the answers by node ID.
 * GetNeededToUpdateCredentials compares one monitor's list against an
 * IMostUpdateCredentialsManager.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    /// <summary>
    /// Wire contract for one node's answer. A null CredentialsStatus marks an answer the caller
    /// ignores.
    /// </summary>
    [DataContract]
    [ProtoBuf.ProtoContract]
    public class MonitorCredentialsStatusResponse
    {
        [DataMember]
        [ProtoBuf.ProtoMember(1)]
        public CredentialsStatus[] CredentialsStatus { get; set; }
    }
    public class MonitorsCredentialsSynchronizerHelper : IMonitorsCredentialsSynchronizerHelper
    {
        private static readonly ILog logger = LogManager.GetLogger("MonitorsCredentialsSynchronizerHelper");
        private readonly IClusterController _monitorCluster;
        public MonitorsCredentialsSynchronizerHelper(IClusterController monitorCluster)
        {
            this._monitorCluster = monitorCluster;
        }

        /// <summary>
        /// Each node's task is awaited before the next node is asked, so nodes are queried one
        /// after another. Answers with null CredentialsStatus get no entry, which covers the local
        /// node and any failed call.
        /// </summary>
        public async Task<Dictionary<string, MonitorCredentialsStatusResponse>> GetOtherMonitorsCredentialsStatus()
        {
            Dictionary<string, MonitorCredentialsStatusResponse> nodeIdToCredentialsStatus = new Dictionary<string, MonitorCredentialsStatusResponse>();

            List<Task> allOperationTasks = new List<Task>();
            foreach (ClusterNode node in _monitorCluster.Cluster.Nodes.GetNodesForSite())
            {
                Task<MonitorCredentialsStatusResponse> monitorCredentialsStatusTask = GetMonitorCredentialsStatus(node);
                allOperationTasks.Add(monitorCredentialsStatusTask);

                var resultMonitorCredentialsStatus = await monitorCredentialsStatusTask;
                if (resultMonitorCredentialsStatus.CredentialsStatus != null)
                {
                    nodeIdToCredentialsStatus[node.ID] = resultMonitorCredentialsStatus;
                    logger.Debug($"MonitorsCredentialsSynchronizerHelper received credentials from node:{node.ID} count:{nodeIdToCredentialsStatus[node.ID].CredentialsStatus.Length}");
                }
            }
            Task.WaitAll(allOperationTasks.ToArray());
            return nodeIdToCredentialsStatus; ;
        }

        /// <summary>
        /// Selects an ID when the monitor's timestamp is strictly older than the source's, or when
        /// the monitor has no password. For example, 100 against 200 is listed, but 200 against 200
        /// is listed only if HasPassword is false. Null arguments give an empty list.
        /// </summary>
        public List<string> GetNeededToUpdateCredentials(IMostUpdateCredentialsManager source, List<CredentialsStatus> monitorCredentials)
        {
            var credentialsNeedUpdate = new List<string>();

            if (monitorCredentials is null || source is null)
            {
                return credentialsNeedUpdate;
            }

            credentialsNeedUpdate = monitorCredentials
                .Where(credStatus => {
                    var monitorCredTime = credStatus.LastUpdated;
                    // An ID the source does not know becomes long.MinValue, so no timestamp is
                    // older and only a missing password can select it.
                    var mostUpdatedCredTime = source.GetMostUpdatedCredentials(credStatus.CredentialsId)?.LastUpdated ?? long.MinValue;

                    return (monitorCredTime < mostUpdatedCredTime) || (credStatus.HasPassword == false);
                })
                .Select(credStatus => credStatus.CredentialsId) 
                .ToList();

            return credentialsNeedUpdate;
        }

        private async Task<MonitorCredentialsStatusResponse> GetMonitorCredentialsStatus(ClusterNode monitorNode)
        {
            // The local node is never called over the network, and its empty response makes the
            // caller skip it.
            if (monitorNode.ID == _monitorCluster.Cluster.LocalNode.ID)
            {
                return new MonitorCredentialsStatusResponse();
            }

            try
            {
                var serviceClient = monitorNode.GetMonitorCredentialsSynchronizerService();
                var monitorStatus = await serviceClient.Proxy.GetMonitorCredentialsStatus();
                return monitorStatus;
            }
            catch (Exception ex)
            {
                // Any failure is logged and turned into an empty response, so one unreachable node
                // does not stop the loop over the others.
                logger.Warn($"MonitorsCredentialsSynchronizerHelper Error while retrieving monitor credentials node_id={monitorNode.ID}", ex);
                return new MonitorCredentialsStatusResponse();
            }
        }
    }
}
