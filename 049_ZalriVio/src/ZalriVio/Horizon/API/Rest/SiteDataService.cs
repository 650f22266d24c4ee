/*
 * Binds the generic DataService base to SiteInfo and Site, supplying a SiteConverter, and exposes
 * the result through ISiteInfoDataService.
 */
using System.Runtime.CompilerServices;

namespace ZalriVio.Horizon.API.Rest
{
    using ZalriVio.Horizon.API.Interfaces;
    using ZalriVio.Horizon.API.Models;
    using HorizonDataServices;

    public class SiteDataService : DataService<SiteInfo, Site>, ISiteInfoDataService
    {
        public SiteDataService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider, new SiteConverter())
        {
        }
    }
}
