/*
 * Exposes access groups as NamedReference records by passing the injected client and URL
 * providers, plus a new AccessGroupConverter, to the generic DataService base.
 */
namespace HorizonDataServices {
    using ZalriVio.Horizon.API.Interfaces;
    using ZalriVio.Horizon.API.Rest;
    using HorizonRestProvider.HorizonObjectsData;
    internal class AccessGroupService : DataService<NamedReference, AccessGroup>, IAccessGroupDataService, ZalriVio.Horizon.API.IDataService<NamedReference> {
        public AccessGroupService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider, new AccessGroupConverter()) {
        }
    }
}
