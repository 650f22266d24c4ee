/*
 * Keeps the base association node manager behaviour but overrides its two service-creation hooks
 * with empty bodies, so this type creates neither the per-node service nor the manager service.
 */
using System;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.Throttling;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    internal class AssociationNodeManagerForCitrix : AssociationNodeManager
    {
        public AssociationNodeManagerForCitrix(MonitorCluster monitorCluster, PartitionedThreadPool<Guid> threadPool = null)
            : base(monitorCluster, threadPool)
        {
        }

        protected override void CreateAssociationNodeService(AssociationNode item)
        {
        }

        protected override void CreateAssociationManagerService()
        {
        }
    }
}
