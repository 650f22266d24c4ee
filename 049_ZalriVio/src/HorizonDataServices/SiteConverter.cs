/*
 * Copies a site's Id, Name and Description into a new SiteInfo. A null site yields null without
 * any log entry.
 */
using log4net;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Rest;

namespace HorizonDataServices
{
    internal class SiteConverter : IConverter<SiteInfo, Site>
    {
        public SiteInfo Convert(Site site)
        {
            if (site == null)
            {
                return null;
            }

            return new SiteInfo
            {
                Id = site.Id,
                Name = site.Name,
                Description = site.Description
            };
        }
    }
}
