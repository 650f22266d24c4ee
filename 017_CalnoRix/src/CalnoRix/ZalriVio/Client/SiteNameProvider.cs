using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Resolves the name of an item's site by looking its SiteId up in the site map; null when the
    /// map has no site with that id.
    /// </summary>
    public class SiteNameProvider : ISiteNameProvider
    {
        private readonly ISiteMap _siteMap;

        public SiteNameProvider(ISiteMap siteMap)
        {
            _siteMap = siteMap;
        }

        public string GetSiteNameByID(ISiteItem mdi)
        {
            return _siteMap.GetSiteBySiteId(mdi.SiteId)?.SiteName;
        }
    }
}
