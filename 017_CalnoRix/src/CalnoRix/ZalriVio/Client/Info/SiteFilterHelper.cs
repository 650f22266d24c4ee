using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;

namespace CalnoRix.ZalriVio.Client.Info
{
    /// <summary>
    /// Filters table rows by the site they belong to.
    /// </summary>
    public static class SiteFilterHelper
    {
        /// <summary>
        /// Outside independent site mode every item is kept. In independent site mode only items
        /// whose site id equals the current site, ignoring case, are kept; a null site id never
        /// matches.
        /// </summary>
        public static IEnumerable<T> FilterBySite<T>(this IEnumerable<T> items, IIndependentSitesHelper independentSitesHelper, Func<T, string> siteIdSelector)
        {
            if (!independentSitesHelper.IsIndependentSiteMode)
            {
                return items;
            }

            return items.Where(item => string.Equals(siteIdSelector(item), independentSitesHelper.CurrentSiteId, StringComparison.OrdinalIgnoreCase));
        }
    }
}
