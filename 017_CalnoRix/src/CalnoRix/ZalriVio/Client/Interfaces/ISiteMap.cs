/*
 * Queries over ClusterSiteModel sites: the full list, a variant with an extra leading element,
 * lookups by id or name, name extraction, and a domain scope check.
 */
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.ClusterSites;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface ISiteMap
    {
        List<ClusterSiteModel> GetSites();
        List<ClusterSiteModel> GetSitesWithDummyAsFirstElementForOrgScope();
        ClusterSiteModel GetSiteBySiteId(string siteId);
        ClusterSiteModel GetSiteBySiteName(string siteName);
    
        List<string> GetSitesNames(IEnumerable<ClusterSiteModel> sites);
        bool IsDomainInMonitorScope(string domainName);
    }
}
