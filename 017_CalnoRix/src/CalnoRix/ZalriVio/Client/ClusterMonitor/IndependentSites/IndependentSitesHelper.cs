/*
 * Answers questions about independent-site mode and the global site for the local cluster client,
 * drawing on advanced settings, cluster site definitions, the monitor-clients model, the computers
 * list and the local cluster node. Each property reads its components again on every access and
 * keeps no cached values. Mode and global-site changes are relayed only while the public
 * configuration is loaded: the load handler subscribes to the component events and the unload
 * handler removes them. A mode change is also logged and reported as a stats event before this
 * class raises its own two events.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites
{
    public class IndependentSitesHelper : IIndependentSitesHelper
    {
        private readonly IAdvancedSettingsComponent advancedSettingsComponent;
        private readonly IClusterSitesComponent clusterSitesComponent;
        private readonly IClusterController clusterController;
        private readonly IComputersComponent computersComponent;
        private readonly IMonitorClientsComponent monitorClientsComponent;

        protected ILog log = LogManager.GetLogger("IndependentSitesHelper");

        public IndependentSitesHelper(IAdvancedSettingsComponent advancedSettingsComponent, IClusterSitesComponent clusterSitesComponent, IClusterController clusterController, IComputersComponent computersComponent, IMonitorClientsComponent monitorClientsComponent, IPublicConfiguration publicConfiguration)
        {
            this.advancedSettingsComponent = advancedSettingsComponent ?? throw new ArgumentNullException(nameof(advancedSettingsComponent));
            this.clusterSitesComponent = clusterSitesComponent ?? throw new ArgumentNullException(nameof(clusterSitesComponent));
            this.clusterController = clusterController ?? throw new ArgumentNullException(nameof(clusterController));
            this.computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
            this.monitorClientsComponent = monitorClientsComponent ?? throw new ArgumentNullException(nameof(monitorClientsComponent));
            // The configuration is null-checked and used only to subscribe its load and unload
            // events; it is not kept in a field.
            publicConfiguration = publicConfiguration ?? throw new ArgumentNullException(nameof(publicConfiguration));

            publicConfiguration.PublicConfigurationLoaded += PublicConfigurationLoaded;
            publicConfiguration.PublicConfigurationUnloaded += PublicConfigurationUnloaded;
        }

		/// <summary>
		/// Changing is raised immediately before Changed with the same sender and args, so handlers
		/// on Changing always run first.
		/// </summary>
		public event EventHandler<IsIndependentSiteModeChangedEventArgs> IsIndependentSiteModeChanging;
		public event EventHandler<IsIndependentSiteModeChangedEventArgs> IsIndependentSiteModeChanged;
		public event EventHandler<GlobalSiteChangedEventArgs> GlobalSiteChanged;

        /// <summary>
        /// A missing settings object counts as not independent, and the sequence number is then
        /// null.
        /// </summary>
        public bool IsIndependentSiteMode => advancedSettingsComponent?.Object?.IsIndependentSiteMode ?? false;
        public long? IsIndependentSiteModeSqn => advancedSettingsComponent?.Object?.IsIndependentSiteModeSqn;

		/// <summary>
		/// False whenever independent-site mode is off, no local monitor is found, or the monitor
		/// has no site.
		/// </summary>
		public bool CurrentSiteIsGlobal => SiteIsGlobal(CurrentSiteId);
        /// <summary>
        /// Taken from the local monitor entry in the monitor-clients model, and null when no such
        /// entry exists.
        /// </summary>
        public string CurrentSiteId => ServiceMonitorInfo.FindLocalMonitor(monitorClientsComponent?.Model)?.ClusterSite;

        /// <summary>
        /// Resolved through the computers list by this host's FQDN, a different source from
        /// CurrentSiteId.
        /// </summary>
        public string LocalMachineSiteId => GetLocalMachineSiteId();
        public string LocalFQDN => GetLocalFQDN();

		/// <summary>
		/// Both flags test the local node's role bitmask, and a missing cluster or local node
		/// yields false.
		/// </summary>
		public bool IsGlobalAggregator => clusterController.Cluster?.LocalNode?.Role.HasFlag(eRole.GlobalAggregation) ?? false;
		public bool IsFolderAggregator => clusterController.Cluster?.LocalNode?.Role.HasFlag(eRole.FolderAggregation) ?? false;

		/// <summary>
		/// Each read builds a new list, and both collections hold the single GlobalAggregation
		/// role.
		/// </summary>
		public IReadOnlyCollection<eRole> IndependentSitesModelSpecificRoles => new List<eRole> { eRole.GlobalAggregation };
		public IReadOnlyCollection<eRole> GlobalSiteSpecificRoles => new List<eRole> { eRole.GlobalAggregation };

		/// <summary>
		/// The match ignores case, so "site-a" equals "SITE-A"; when no site is flagged global the
		/// id lookup gives null and the result is false.
		/// </summary>
		public bool SiteIsGlobal(string siteId)
        {
            if (IsIndependentSiteMode && !String.IsNullOrEmpty(siteId))
            {
                return String.Equals(siteId, GetGlobalSiteId(), StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                return false;
            }
        }

		private string GetGlobalSiteId()
		{
			// If several sites are flagged global, the first one in the collection wins.
			return clusterSitesComponent.ClusterSites.FirstOrDefault(s => s.IsGlobal)?.SiteId;
		}

        private string GetLocalMachineSiteId()
        {
            // A host not found in the computers list yields a null site id.
            cuComputerTreeItem localMachineComputer = computersComponent.TryGetComputerByName(LocalFQDN);

            if (localMachineComputer != null)
            {
                return localMachineComputer.SiteId;
            }

            return null;
        }

        private string GetLocalFQDN()
        {
            var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            // Joins host and domain with a dot, so host "node1" in domain "corp.local" gives
            // "node1.corp.local".
            return $"{ipGlobalProperties.HostName}.{ipGlobalProperties.DomainName}";
        }

        /// <summary>
        /// Subscribing here and unsubscribing the same handlers on unload means one load/unload
        /// cycle leaves nothing attached.
        /// </summary>
        private void PublicConfigurationLoaded(object sender, CalnoRix.Configuration.ConfigurationEventArgs<PublicConfiguration> e)
        {
            advancedSettingsComponent.IsIndependentSiteModeChanged += AdvancedSettingsComponent_IsIndependentSiteModeChanged;
			clusterSitesComponent.GlobalSiteChanged += ClusterSitesComponent_GlobalSiteChanged;
        }

        private void PublicConfigurationUnloaded(object sender, CalnoRix.Configuration.ConfigurationEventArgs<PublicConfiguration> e)
        {
            advancedSettingsComponent.IsIndependentSiteModeChanged -= AdvancedSettingsComponent_IsIndependentSiteModeChanged;
			clusterSitesComponent.GlobalSiteChanged -= ClusterSitesComponent_GlobalSiteChanged;
		}

		private void ClusterSitesComponent_GlobalSiteChanged(object sender, GlobalSiteChangedEventArgs e)
		{
			// Forwards the original sender and args unchanged.
			GlobalSiteChanged?.Invoke(sender, e);
		}

		/// <summary>
		/// Virtual so a subclass can change the reaction; the log line uses the value in the args,
		/// while the stats parameter reads the settings component at this moment.
		/// </summary>
		protected virtual void AdvancedSettingsComponent_IsIndependentSiteModeChanged(object sender, IsIndependentSiteModeChangedEventArgs e)
        {
            log.Debug($"Cluster mode changed to IsIndependentSiteMode={e.NewIsIndependentSiteMode}");
            ReportStatsEvent("IndependentSiteModeChanged",
           Param("IsIndependentSiteMode", (object)IsIndependentSiteMode));
            IsIndependentSiteModeChanging?.Invoke(sender, e);
            IsIndependentSiteModeChanged?.Invoke(sender, e);
        }

        public ClusterNode GetCurrentSiteGlobalAggregatorNode()
        {
            // Returns the first node of the current site whose role includes GlobalAggregation, or
            // null when there is none.
            ClusterNode globalNode = clusterController.Cluster.Nodes.GetNodesForSite(CurrentSiteId).FirstOrDefault(node => node.Role.HasFlag(eRole.GlobalAggregation));
            return globalNode;
        }

        internal void ReportStatsEvent(string componentAction, params Tuple<string, object>[] parameters)
        {
            // Without a stats controller the event is dropped and nothing is reported.
            var statsController = StatsController.GetController();

            if (statsController == null)
            {
                return;
            }

            // The component is reported under the class name, with null as the third argument.
            statsController.ReportEvent(componentAction, nameof(IndependentSitesHelper), null, parameters);
        }

        private Tuple<string, object> Param(string name, object value)
        {
            return Tuple.Create(name, value);
        }
    }
}
