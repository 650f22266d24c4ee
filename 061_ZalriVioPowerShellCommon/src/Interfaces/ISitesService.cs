/*
 * WCF contract for sites: listing them synchronously, and adding, updating or removing them
 * through Tasks. Removal takes only the site id string.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.Sites;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface ISitesService : IPowershellService
    {
        [OperationContract]
        GetSitesResponse GetSites();

        [OperationContract]
        Task<AddSiteResponse> AddSite(AddSiteRequest request);

        [OperationContract]
        Task<UpdateSiteResponse> UpdateSite(UpdateSiteRequest request);

        [OperationContract]
        Task RemoveSite(string siteId);
    }
}
