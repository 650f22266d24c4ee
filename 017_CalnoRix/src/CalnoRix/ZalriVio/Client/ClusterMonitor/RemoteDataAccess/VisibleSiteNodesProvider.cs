/*
 * Reports the cluster nodes and site names a user can see. GetVisibleSitesNodes picks one of two
 * routes from the independent-sites helper. In independent-site mode, every node of the monitored
 * cluster is returned. Otherwise, the user's visible sites are read from the sites cache and each
 * site's nodes are gathered.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class VisibleSiteNodesProvider : IVisibleSiteNodesProvider
    {
        private readonly IVisibleUserSitesCache m_visibleUserSitesCache;
        private readonly global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster m_monitorCluster;
        private readonly CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites.IIndependentSitesHelper m_independentSitesHelper;

        public VisibleSiteNodesProvider(IVisibleUserSitesCache visibleUserSitesCache, global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster cluster,
            CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites.IIndependentSitesHelper independentSitesHelper)
        {
            m_visibleUserSitesCache = visibleUserSitesCache;
            m_monitorCluster = cluster;
            m_independentSitesHelper = independentSitesHelper;
        }
        public IEnumerable<global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode> GetVisibleSitesNodes(PrincipleContext user)
        {
            if (m_independentSitesHelper.IsIndependentSiteMode)
                return GetVisibleSitesNodesInIndependentMode(user);
            else
                return GetVisibleSitesNodesInNonIndependentMode(user);
        }

        private IEnumerable<global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode> GetVisibleSitesNodesInIndependentMode(PrincipleContext user)
        {
            // Returns every node in the cluster without consulting the user.
            return m_monitorCluster.Nodes.GetNodes();
        }

        private IEnumerable<global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode> GetVisibleSitesNodesInNonIndependentMode(PrincipleContext user)
        {
            // A null cache or a missing cache entry leaves sites null, which leads to the empty
            // list below.
            var sites = m_visibleUserSitesCache?.GetItem(user);
            var nodesList = new List<global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode>();
            if (sites?.VisibleSites == null)
            {
                return nodesList;
            }

            foreach(var site in sites.VisibleSites)
            {
                // Nodes are appended in the order the sites are listed. A node returned for two
                // sites appears twice.
                nodesList.AddRange(m_monitorCluster.Nodes.GetNodesForSite(site));
            }

            return nodesList;
        }

        public IEnumerable<string> GetVisibleSites(PrincipleContext user)
        {
            // Unlike GetVisibleSitesNodes, this returns null rather than an empty sequence when
            // the cache or its entry is missing.
            return m_visibleUserSitesCache?.GetItem(user)?.VisibleSites;
        }
    }
}
