/*
 * Decides which nodes get the Broker role on each site, and holds activation back while the
 * agent's outbound communication is switched off. ActivateRole records every node id it is given
 * in a shared set, then either returns false or defers to the base assigner. When an
 * outbound-settings event reports outbound as enabled, the handler activates each recorded node
 * that the cluster still knows. One lock covers both paths, so the set is never changed while the
 * handler walks it. The target fraction is read lazily from the advanced settings, and nodes are
 * compared by how many template roles they carry.
 */
using System;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RolesAssigner;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;
using log4net;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class BrokerRoleAssigner : FractionPerSiteRoleAssigner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FractionPerSiteRoleAssigner"/>
        /// class.
        /// </summary>
        /// <param name="roleManager">
        /// Role manager.
        /// </param>
        /// <param name="cluster">
        /// Cluster.
        /// </param>
        /// <param name="advancedSettingsComponent">CP advanced settings component</param>
        /// <param name="agentSettingsComponent"> Agent settings component</param>
        public BrokerRoleAssigner(IRoleManager roleManager, IMonitorCluster cluster, IAdvancedSettingsComponent advancedSettingsComponent,
                                    IAgentSettingsComponent agentSettingsComponent)
            : base(roleManager, cluster, eRole.Broker)
        {
            // Guards activeNodesWithDisabledOutboundSettings, which both ActivateRole and the
            // settings-update handler touch.
            this.subscribeLock = new object();
            // Case-insensitive, so ids that differ only in letter case share one entry.
            this.activeNodesWithDisabledOutboundSettings = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            this.nodePriorityComparer = new BrokerNodePriorityComparer();
            // Settings are read on the first DesiredFractionPerSite access, not now; a null Object
            // gives 1.0f.
            this.desiredFractionPerSite = new Lazy<float>(() => advancedSettingsComponent.Object?.BrokerRatio ?? 1.0f);
            this.cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
            // This component is only captured by the lazy lambda above, so a null is rejected here
            // rather than on the first fraction read.
            if (advancedSettingsComponent == null)
            {
                throw new ArgumentNullException(nameof(advancedSettingsComponent));
            }
            this.agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException(nameof(agentSettingsComponent));
            this.IsPersistAssignment = true;
            // The handler can fire as soon as the constructor returns.
            this.agentSettingsComponent.OutboundConnectionSettingsUpdated += this.OnOutboundConnectionSettingsUpdated;
        }

        protected override float DesiredFractionPerSite
        {
            get
            {
                return this.desiredFractionPerSite.Value;
            }
        }

        protected override IComparer<NodeData> NodePriorityComparer
        {
            get
            {
                return nodePriorityComparer;
            }
        }

        public override bool ActivateRole(NodeDataAccessor node)
        {
            lock (subscribeLock)
            {
                // The id is added before the outbound check, so every node passed in is
                // remembered, whether it is activated now or skipped.
                this.activeNodesWithDisabledOutboundSettings.Add(node.Id);
                // While outbound is off, the base assigner is not called and false is returned.
                if (!this.agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
                {
                    log.Debug($"Skipping activation of Broker role for node {node.Name} because Outbound Communication is off");
                    return false;
                }
                return base.ActivateRole(node);
            }
        }
        private void OnOutboundConnectionSettingsUpdated(object sender, OutboundConnectionSettingsUpdatedEventArgs args)
        {
            lock (subscribeLock)
            {
                // Only an enabled state acts; a disabled event changes nothing here.
                if (args.OutboundConnectionAgentConfigurationModel.IsOutboundEnabled)
                {
                    BrokerRoleAssigner.log.Info("Assigning Broker role because Outbound Communication was switched on");

                    foreach (var nodeId in this.activeNodesWithDisabledOutboundSettings)
                    {
                        var node = this.cluster.GetNode(nodeId);
                        // Ids whose node the cluster no longer returns are skipped.
                        if (node != null)
                        {
                            // Calls the base version directly, so the override's outbound check is
                            // not repeated; the event args are taken as the current state, and the
                            // result is ignored.
                            base.ActivateRole(new NodeDataAccessor(node.NodeRecord));
                        }
                    }
                }
            }
        }

        private readonly object subscribeLock;
        private readonly ISet<string> activeNodesWithDisabledOutboundSettings;
        private readonly IComparer<NodeData> nodePriorityComparer;
        private readonly Lazy<float> desiredFractionPerSite;
        private readonly IMonitorCluster cluster;
        private readonly IAgentSettingsComponent agentSettingsComponent;

        private static readonly ILog log = LogManager.GetLogger("BrokerRoleAssigner");
        /// <summary>
        /// Orders ascending by TemplateRoles count: a node with 1 template role sorts before one
        /// with 3, and equal counts compare as 0.
        /// </summary>
        private class BrokerNodePriorityComparer : IComparer<NodeData>
        {
            public int Compare(NodeData x, NodeData y)
            {
                return x.TemplateRoles.Count.CompareTo(y.TemplateRoles.Count);
            }
        }
    }
}
