/*
 * Event data carrying the cluster site that was added; the constructor throws
 * ArgumentNullException on null, so ClusterSite is never null.
 */
using System;
using ZalriVio.ConfigurationModels.Models.ClusterSites;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ClusterSiteAddedEventArgs : EventArgs
    {
        private readonly ClusterSiteModel _clusterSite;

        public ClusterSiteAddedEventArgs(ClusterSiteModel site)
        {
            _clusterSite = site ?? throw new ArgumentNullException("site");
        }

        public ClusterSiteModel ClusterSite
        {
            get { return _clusterSite; }
        }
    }
}
