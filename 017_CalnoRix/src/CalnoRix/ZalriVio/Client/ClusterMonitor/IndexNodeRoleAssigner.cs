/*
 * Assigns the index role to cluster nodes one site at a time, keeping a SiteContext per site. Load
 * builds the sites from the configuration listener, or builds one site keyed by the organization
 * id when the advanced settings turn that mode on. OnStart then seeds each site from the
 * Coordinator database and starts a periodic timer. Role activation, site moves and configuration
 * changes are routed to the matching SiteContext. The timer invalidates partition allocations for
 * sites that need it. _lockObject guards the _sites dictionary, and SiteContext calls are made
 * after the lock is released.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.OLog;
using CalnoRix.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZalriVio.ClusterMonitor;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class IndexNodeRoleAssigner : BaseRoleAssinger
    {
        /// <summary>
        /// Fallback site key for monitors with a null ClusterSite and for nodes with an empty
        /// SiteId, so both kinds land in the same SiteContext.
        /// </summary>
        const string MsaSiteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";

        /// <summary>
        /// Listener to the current configuration changes
        /// </summary>
        IMonitorsConfigurationListener _configListener;

        /// <summary>
        /// The sites we are managing nodes for IF we are in MSA mode there the dictionary will contain a single context
        /// </summary>
        readonly Dictionary<string,SiteContext> _sites;

        /// <summary>
        /// The assocaited cluster
        /// </summary>
        MonitorCluster _cluster;
        /// <summary>
        /// Created disabled in the constructor; OnStart arms it and OnStop disarms it.
        /// </summary>
        Timer _invalidateTimer;
        /// <summary>
        /// Guards reads and writes of _sites; calls into a SiteContext happen after releasing it,
        /// except the ones made in Load and OnStart.
        /// </summary>
        object _lockObject = new object();
        /// <summary>
        /// Null until Load runs; OnConfigurationChanged ignores events while it is null.
        /// </summary>
        AdvancedSettingsModel _currentAdvancedSettings;
        TimeSpan _InvalidateGrace = TimeSpan.FromMinutes(1);
        TimeSpan _invalidateInterval = TimeSpan.FromMinutes(1);


        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="cluster">The associated cluster</param>
        /// <param name="roleManager">The containing role manager</param>
        /// <param name="listener">The configuration listener to use</param>
        public IndexNodeRoleAssigner(MonitorCluster cluster, IRoleManager roleManager, IMonitorsConfigurationListener listener) : base(roleManager, eRole.AssocIndex)
        {
            _sites = new Dictionary<string, SiteContext>(StringComparer.InvariantCultureIgnoreCase);
            _cluster = cluster;
            _configListener = listener;
            _configListener.ConfigurationChanged += OnConfigurationChanged;
            _invalidateTimer = new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);

        }

        /// <summary>
        /// Forwards added and removed monitors to the sites that already exist; unknown sites are
        /// skipped rather than created as in Load.
        /// </summary>
        private void OnConfigurationChanged(object sender, ClusterLayoutChangedEventArgs e)
        {
            if(_currentAdvancedSettings == null)
            {
                return;
            }
            var currentSettings = _currentAdvancedSettings;
            if(currentSettings.IsMsaMode)
            {
                return;
            }
            // Groups case-insensitively, so monitors on "East" and "east" feed one site; a null
            // site falls under MsaSiteId.
            var newMonitors = e.NewMonitors.GroupBy(t=>t.ClusterSite ?? MsaSiteId,StringComparer.InvariantCultureIgnoreCase).ToDictionary(t=>t.Key,t=>(IEnumerable<MonitorClientModel>)t,StringComparer.InvariantCultureIgnoreCase);
            var removedMonitors = e.RemovedMonitors.GroupBy(t => t.ClusterSite ?? MsaSiteId, StringComparer.InvariantCultureIgnoreCase)
                .ToDictionary(t => t.Key, t => (IEnumerable<MonitorClientModel>)t, StringComparer.InvariantCultureIgnoreCase);
            // A site that only gained or only lost monitors still gets visited, with an empty list
            // for the other side.
            var siteIds = newMonitors.Keys.Union(removedMonitors.Keys).ToHashSet();
            var emptyEnumerable = (IEnumerable<MonitorClientModel>)new MonitorClientModel[0];
            foreach(var siteId in siteIds)
            {
                SiteContext site = null;
                lock(_lockObject)
                {
                    site = _sites.GetValueOrDefault(siteId);
                }
                if(site == null)
                {
                    continue;
                }
                var addedNodes = newMonitors.GetValueOrDefault(siteId, emptyEnumerable);
                var removedNodes = removedMonitors.GetValueOrDefault(siteId, emptyEnumerable);
                site.ChangeMemberMonitors(addedNodes, removedNodes);
            }

        }

        public MonitorCluster Cluster
        {
            get { return _cluster; }
        }

        /// <summary>
        /// Grace period to allow for client to recover from a temporary outage
        /// </summary>
        public TimeSpan InvalidateGrace
        {
            get { return _InvalidateGrace; }
            set { _InvalidateGrace = value; }
        }

        /// <summary>
        /// The interval for checking if parition allocation needs to be invalidated
        /// </summary>
        public TimeSpan InvalidateInterval
        {
            get { return _invalidateInterval; }
            set { _invalidateInterval = value; }
        }

        /// <summary>
        /// False before Load has read the advanced settings.
        /// </summary>
        bool IsMsaMode
        {
            get
            {
                return _currentAdvancedSettings?.IsMsaMode ?? false;
            }
        }

        /// <summary>
        /// Rebuilds _sites from scratch, so calling it again discards earlier SiteContext state
        /// until OnStart syncs it.
        /// </summary>
        public void Load()
        {
            var emptyEnumerable = (IEnumerable<MonitorClientModel>)new MonitorClientModel[0];
            var advancedSettings = ServiceDirector.GetService<CalnoRix.ZalriVio.CoreComponents.IAdvancedSettingsComponent>();
            _currentAdvancedSettings = advancedSettings.Object;
            lock (_lockObject)
            {
                _sites.Clear();
                // In this mode there is exactly one SiteContext, keyed by the organization id, and
                // every monitor is its member regardless of ClusterSite.
                if(IsMsaMode)
                {
                    var provider = ServiceDirector.GetService<IZalriVioSessionProvider>();
                    var monitorSessionProvider = provider as MonitorPublicCloudSessionProvider;
                    var siteId = monitorSessionProvider.CurrentSession.OrganizationContext.Organization.OrganizationId.ToString();
                    var site = new SiteContext(_cluster, this,roleManager,siteId);
                    _sites[siteId] = site;
                    var msaNodes = _configListener.GetMonitors();
                    site.ChangeMemberMonitors(msaNodes, emptyEnumerable);
                }
                else
                {
                    // Configured sites are created first so they exist even when they have no
                    // monitors yet.
                    var sites = _configListener.GetSites().Select(t => new SiteContext(_cluster, this, roleManager,t.SiteId)).ForEach(t => _sites[t.SiteId] = t);
                    foreach (var siteMonitorGroup in _configListener.GetMonitors().GroupBy(t => t.ClusterSite ?? MsaSiteId, StringComparer.InvariantCultureIgnoreCase))
                    {
                        // A monitor whose site is not configured still gets its own SiteContext,
                        // including the MsaSiteId fallback group.
                        if (!_sites.TryGetValue(siteMonitorGroup.Key, out var site))
                        {
                            site = new SiteContext(_cluster, this,roleManager, siteMonitorGroup.Key);
                            _sites[site.SiteId] = site;
                        }
                        site.ChangeMemberMonitors(siteMonitorGroup, emptyEnumerable);
                    }
                }
            }
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so both null and "" map to MsaSiteId, matching how monitors without
        /// a site are grouped.
        /// </summary>
        string GetSiteIdFromNode(NodeDataAccessor node)
        {
            string siteId = node.SiteId;
            if (String.IsNullOrEmpty(siteId))
            {
                siteId = MsaSiteId;
            }
            return siteId;
        }

        /// <summary>
        /// Activates this role for the specified node. 
        /// </summary>
        /// <param name="node">The node that handles this role</param>
        /// <returns>True if the node executed the role (dcoordinator) should wait for a partition change</returns>
        public override bool ActivateRole(NodeDataAccessor node)
        {
            SiteContext site = null;
            lock (_lockObject)
            {
                if (IsMsaMode)
                {
                    // Relies on Load having created the single site; First throws
                    // InvalidOperationException if _sites is empty.
                    var msaSite = _sites.First();

                    var siteId = msaSite.Key;
                    site = msaSite.Value;
                }
                else
                {
                    site = _sites.GetValueOrDefault(GetSiteIdFromNode(node));
                    if(site == null)
                    {
                        return false;
                    }
                }
            }
            return site.AddNodeToSite(node);
        }

        public override bool DeActivateRole(NodeDataAccessor node)
        {
            SiteContext site = null;
            lock (_lockObject)
            {
                if (IsMsaMode)
                {
                    var msaSite = _sites.First();

                    var siteId = msaSite.Key;
                    site = msaSite.Value;
                }
                else
                {
                    site = _sites.GetValueOrDefault(GetSiteIdFromNode(node));
                    if(site == null)
                    {
                        return false;
                    }
                }
            }
            // Once a site was found the method reports true, whatever RemoveNodeFromSite returned.
            var r =  site.RemoveNodeFromSite(node);
            return true;
        }

        /// <summary>
        /// Moves a node's membership from its old site to its new one, treating empty ids as
        /// MsaSiteId on both sides.
        /// </summary>
        public override void OnSiteChanged(NodeDataAccessor node, string oldSite)
        {
            if(String.IsNullOrEmpty(oldSite))
            {
                oldSite = MsaSiteId;
            }
            // Case-insensitive, so a change from "East" to "east" is not a move.
            if(String.Compare(oldSite,GetSiteIdFromNode(node),true) == 0)
            {
                return;
            }
            SiteContext oldSiteContext  = null;
            SiteContext site = null;
            // With only one site there is nothing to move between.
            if(IsMsaMode)
            {
                return;
            }
            lock(_lockObject)
            {
                oldSiteContext = _sites.GetValueOrDefault(oldSite);
                site = _sites.GetValueOrDefault(GetSiteIdFromNode(node));
            }
            // Either side may be unknown; the removal and the addition are then done
            // independently.
            if(oldSiteContext != null)
            {
                var res1 = oldSiteContext.RemoveNodeFromSite(node);
            }
            if(site != null)
            {
                var res2 = site.AddNodeToSite(node);
            }
        }

        /// <summary>
        /// Load must run first so that _sites exists before database state is applied to it.
        /// </summary>
        protected override void OnStart()
        {
            Load();
            // Collects the template names whose roles include the index role; only nodes on those
            // templates are synced.
            var assigners = roleManager.TemplateActivator.GetRegisteredTemplates().Where(t => roleManager.TemplateActivator.GetRolesForTemplate(t).Contains(eRole.AssocIndex))
                .ToHashSet(StringComparer.OrdinalIgnoreCase);
            var db = _cluster.DBCatalog["Coordinator"];
            // Removed assignments are dropped; remaining assignments and nodes are grouped by
            // SiteId, with null grouped under the empty string.
            var dbRoles = db.QueryRecordsByPropertyValue("RoleAssignment", "Role", eRole.AssocIndex).Select( t=> new RoleDataAccessor(t)).Where(t=> t.Status != eRoleStatus.Removed).GroupBy(t=>t.SiteId??String.Empty).ToDictionary(t=>t.Key,t=>(IEnumerable<RoleDataAccessor>)t);
            var dbNodes = db.Query("Nodes").Select(t=>new NodeDataAccessor(t)).Where(t=>assigners.Contains(t.Template??String.Empty)).GroupBy(t=>t.SiteId??String.Empty).ToDictionary(t=>t.Key,t=>(IEnumerable<NodeDataAccessor>)t);
            lock (_lockObject)
            {
                foreach (var site in _sites.Values)
                {
                    // A site with no rows in the database is synced with empty arrays rather than
                    // skipped.
                    var nodes = dbNodes.GetValueOrDefault(site.SiteId, new NodeDataAccessor[0]);
                    var roles = dbRoles.GetValueOrDefault(site.SiteId, new RoleDataAccessor[0]);
                    site.SyncState(roles, nodes);
                }

            }
            // The interval is used as both due time and period; a later change to
            // InvalidateInterval only applies at the next OnStart.
            _invalidateTimer.Change(InvalidateInterval, InvalidateInterval);
        }

        protected override void OnStop()
        {
            var r = _invalidateTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Invalidiates all partition allocations forcing all nodes to re-run the allocation logic
        /// </summary>
        public void InvalidatePartitions()
        {

            SiteContext[] toInvalidate = null;
            lock (_lockObject)
            {
                // Snapshot under the lock so invalidation work does not block role changes on
                // other threads.
                toInvalidate = _sites.Values.ToArray();
            }
            foreach (var s in toInvalidate)
            {
                
                // Unconditional, unlike DoInvalidate, which first checks each site against
                // InvalidateGrace.
                s.InvaliatePartitionAllocation();
            }

        }

        void DoInvalidate()
        {
            SiteContext[] toInvalidate = null;
            lock (_lockObject)
            {
                toInvalidate = _sites.Values.ToArray();
            }
            foreach (var s in toInvalidate)
            {
                // Each site decides using the grace period; with the default one minute, a site
                // only invalidates once its own check accepts that grace.
                if(s.ShouldInvalidatePartitionAllocation(InvalidateGrace))
                {
                    s.InvaliatePartitionAllocation();
                }
            }
        }


        /// <summary>
        /// Runs on a thread-pool thread each interval, possibly concurrently with role activation,
        /// which is why DoInvalidate only takes a snapshot under the lock.
        /// </summary>
        void OnTimer(object state)
        {
            DoInvalidate();
        }
    }
}
