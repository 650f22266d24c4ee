/*
 * Keeps the single GlobalAggregation role off every node except those on the global site while
 * independent-sites mode is on. The mode is checked first, then the node's site. Each failed check
 * is logged and returns false, and only a node passing both is handed to the base assigner.
 */
using System;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;

namespace FolderTreeSync
{
	internal class GlobalAggregationRoleAssigner : SingleRoleAssigner
	{
		private static readonly ILog Logger = LogManager.GetLogger("GlobalAggregationRoleAssigner");

		private readonly IIndependentSitesHelper _independentSitesHelper;

		private string AssignedNodeId { get; set; }

		public GlobalAggregationRoleAssigner(IRoleManager roleManager, ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster cluster, IIndependentSitesHelper independentSitesHelper)
			: base(roleManager, cluster, eRole.GlobalAggregation)
		{
			_independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException("independentSitesHelper");
		}

		public override bool ActivateRole(NodeDataAccessor node)
		{
			// Because the mode is tested first, the site lookup never runs when independent-sites
			// mode is off.
			if (!_independentSitesHelper.IsIndependentSiteMode)
			{
				Logger.Debug("Skipping activation of Global Aggregation role for node " + node.Name + " because Independent Sites mode is off");
				return false;
			}
			if (!_independentSitesHelper.SiteIsGlobal(node.SiteId))
			{
				Logger.Debug("Skipping activation of Global Aggregation role for node " + node.Name + " because its site is not global");
				return false;
			}
			return base.ActivateRole(node);
		}
	}
}
