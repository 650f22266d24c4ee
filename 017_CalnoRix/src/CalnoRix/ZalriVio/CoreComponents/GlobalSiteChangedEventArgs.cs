/*
 * Hands event handlers the cluster site that became the new global site, refusing a null site at
 * construction.
 */
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class GlobalSiteChangedEventArgs : EventArgs

    {
        private readonly ClusterSiteModel _newGlobalSite;

        public GlobalSiteChangedEventArgs(ClusterSiteModel newGlobalSite)
        {
            // A null site throws here, so NewGlobalSite is never null.
            _newGlobalSite = newGlobalSite ?? throw new ArgumentNullException(nameof(newGlobalSite));
        }

        public ClusterSiteModel NewGlobalSite
        {
            get
            {
                return _newGlobalSite;
            }
        }
    }
}
