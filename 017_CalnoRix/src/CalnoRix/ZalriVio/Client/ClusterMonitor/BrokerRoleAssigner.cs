/*
 * Decides which cluster nodes get the broker role, supplying a per-site fraction and a node
 * ordering to its base assigner. Every node asked to activate is remembered under a lock. While
 * outbound communication is disabled, activation is skipped. When the outbound settings event
 * later reports it enabled, each remembered node still present in the cluster is activated through
 * the base assigner. The request path and the event handler take the same lock, so they never
 * touch the remembered set at once.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class BrokerRoleAssigner : FractionPerSiteRoleAssigner
    {
        private static readonly ILog Logger = LogManager.GetLogger("BrokerRoleAssigner");
        private readonly object _lockObject;
        private readonly HashSet<string> IdsOfNodesWaitingForOutboundOn;
        /// <summary>
        /// Evaluated on the first read of DesiredFractionPerSite and cached afterwards, so later
        /// setting changes are not picked up; a missing settings object or ratio gives 1.
        /// </summary>
        private readonly Lazy<float> _desiredFractionPerSite;
        private readonly IMonitorCluster _cluster;
        private readonly IAgentSettingsComponent _agentSettingsComponent;

        private readonly IComparer<NodeData> _compararerBy = new TemplateRoleCountComparer();

        public BrokerRoleAssigner(IRoleManager roleManager,
        IMonitorCluster cluster,
        IAdvancedSettingsComponent advancedSettingsComponent,
        IAgentSettingsComponent agentSettingsComponent)
                : base(roleManager, cluster, eRole.Broker)
        {
            _lockObject = new object();
            // Node ids are matched ignoring case, so the same id in different casing is stored
            // once.
            IdsOfNodesWaitingForOutboundOn = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            _cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
            if (advancedSettingsComponent == null) throw new ArgumentNullException(nameof(advancedSettingsComponent));
            _agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException(nameof(agentSettingsComponent));

            _desiredFractionPerSite =
               new Lazy<float>(() => advancedSettingsComponent.Object?.BrokerRatio ?? 1);

            IsPersistAssignment = true;
            // Subscribing here lets nodes that were skipped while outbound was off be activated
            // when the setting is switched on.
            _agentSettingsComponent.OutboundConnectionSettingsUpdated += OnOutboundSettingUpdated;
        }

        public override bool ActivateRole(NodeDataAccessor node)
        {
            lock (_lockObject)
            {
                // The id is recorded before the setting check, so it is kept whether or not
                // activation happens now.
                var added = IdsOfNodesWaitingForOutboundOn.Add(node.Id);

                // outbound agent might not be running and node might not have the role yet. When outbound setting is switched on
                // we activate the role for these nodes
                if (!_agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
                {
                    Logger.Debug(
                        $"Skipping activation of Broker role for node {node.Name} because Outbound Communication is off");
                    return false;
                }
                else
                {
                    return base.ActivateRole(node);
                }
            }
        }

        private void OnOutboundSettingUpdated(object sender, OutboundConnectionSettingsUpdatedEventArgs args)
        {
            lock (_lockObject)
            {
                // Only an enabling update acts; a disabling update does nothing in this handler.
                if (args.OutboundConnectionAgentConfigurationModel.IsOutboundEnabled)
                {
                    Logger.Info("Assigning Broker role because Outbound Communication was switched on");
                    foreach (var id in IdsOfNodesWaitingForOutboundOn)
                    {
                        var clstrNode = _cluster.GetNode(id);
                        // Ids of nodes no longer found in the cluster are skipped.
                        if (clstrNode != null)
                        {
                            var res = base.ActivateRole(new NodeDataAccessor(clstrNode.NodeRecord));
                        }
                    }
                }
            }
        }

        protected override float DesiredFractionPerSite => _desiredFractionPerSite.Value;

        protected override IComparer<NodeData> NodePriorityComparer => _compararerBy;

        private class TemplateRoleCountComparer : IComparer<NodeData>
        {
            public int Compare(NodeData x, NodeData y)
            {
                // Orders nodes by ascending template role count: a node with 1 template role
                // compares below one with 3.
                return x.TemplateRoles.Count.CompareTo(y.TemplateRoles.Count);
            }
        }
    }
}
