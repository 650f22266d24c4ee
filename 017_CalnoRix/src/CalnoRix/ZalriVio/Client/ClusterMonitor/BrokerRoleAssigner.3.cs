/*
 * Assigns the broker role to cluster nodes through the per-site fraction logic of its base class,
 * gated by the agent's outbound communication setting. Each node passed to ActivateRole is
 * recorded under a lock in a case-insensitive set, but the role is activated only while outbound
 * communication is enabled. When an outbound settings update arrives with outbound enabled, the
 * handler replays activation for each recorded node still found in the cluster, so nodes refused
 * earlier get the role then. The desired fraction per site comes from the advanced settings broker
 * ratio and is read once, on first use.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.WebSocket;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class BrokerRoleAssigner : FractionPerSiteRoleAssigner
    {
        private static readonly ILog _log = LogManager.GetLogger("BrokerRoleAssigner");

        /// <summary>
        /// Guards _brokerNodes and serialises ActivateRole against the settings-update handler,
        /// which walks the same set.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Ids of nodes that were asked for the broker role, kept so the settings handler can
        /// activate them again; comparison ignores case.
        /// </summary>
        private readonly HashSet<string> _brokerNodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private readonly IMonitorCluster _cluster;

        private readonly IAgentSettingsComponent _agentSettingsComponent;

        private readonly Lazy<float> _desiredFractionPerSite;

        public BrokerRoleAssigner(IRoleManager roleManager, IMonitorCluster cluster, IAdvancedSettingsComponent advancedSettingsComponent, IAgentSettingsComponent agentSettingsComponent)
            : base(roleManager, cluster, eRole.Broker)
        {
            _cluster = cluster ?? throw new ArgumentNullException("cluster");
            // Checked up front because the settings object is only read later, inside the lazy
            // delegate, where a null would surface far from construction.
            if (advancedSettingsComponent == null) {
                throw new ArgumentNullException("advancedSettingsComponent");
            }
            _agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException("agentSettingsComponent");
            // The ratio is read on first access and cached, so later changes to the setting are
            // not seen; a null settings object or a null BrokerRatio yields 1f.
            _desiredFractionPerSite = new Lazy<float>(delegate
            {
                float? brokerRatio = advancedSettingsComponent.Object?.BrokerRatio;
                return brokerRatio.GetValueOrDefault(1f);
            });

            IsPersistAssignment = true;

            _agentSettingsComponent.OutboundConnectionSettingsUpdated += OnOutboundConnectionSettingsUpdated;
        }

        private void OnOutboundConnectionSettingsUpdated(object sender, OutboundConnectionSettingsUpdatedEventArgs e)
        {
            lock (_lock)
            {
                // Only switching outbound on acts here; an update that switches it off leaves
                // current assignments alone.
                if (e.OutboundConnectionAgentConfigurationModel.IsOutboundEnabled)
                {
                    _log.Info("Assigning Broker role because Outbound Communication was switched on");
                    foreach (var agent in _brokerNodes)
                    {
                        var node = _cluster.GetNode(agent);
                        if (node != null)
                        {
                            // Calls the base directly, skipping this class's own outbound check,
                            // because the event has just reported outbound as enabled; ids whose
                            // node is no longer in the cluster are skipped.
                            base.ActivateRole(new NodeDataAccessor(node.NodeRecord));
                        }
                    }
                }
            }
        }

        protected override float DesiredFractionPerSite => _desiredFractionPerSite.Value;

        protected override IComparer<FractionPerSiteRoleAssigner.NodeData> NodePriorityComparer { get; } = new BrokerRoleComparer();

        public override bool ActivateRole(NodeDataAccessor node)
        {
            lock (_lock)
            {
                // Recorded before the outbound check, so a node refused now is activated again
                // when outbound is switched on.
                _brokerNodes.Add(node.Id);
                if (!_agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
                {
                    _log.Debug($"Skipping activation of Broker role for node {node.Name} because Outbound Communication is off");
                    return false;
                }
                return base.ActivateRole(node);
            }
        }

        private class BrokerRoleComparer : IComparer<NodeData>
        {
            public int Compare(NodeData x, NodeData y)
            {
                // Sorts by number of template roles, ascending: a node with 1 template role comes
                // before one with 3.
                return x.TemplateRoles.Count.CompareTo(y.TemplateRoles.Count);
            }
        }
    }
    /// <summary>
    /// Monitor error type built on the websocket exception, passing an empty first argument
    /// together with either an error code or an inner exception.
    /// </summary>
    public class MonitorSolveException : WebSocketException
    {
        public MonitorSolveException(string msg, int errorCode)
            : base("", msg, errorCode) { }

        public MonitorSolveException(string msg, Exception ex)
            : base("", msg, ex) { }
    }
}
