using System;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.SBA.Store.Contracts.DownloadSba;
using ZalriVio.SBA.Store.Contracts.GetEula;
using ZalriVio.SBA.Store.Contracts.GetSbaSummary;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.CheckPopularityUpdateStatus;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.CheckRepositoryUpdateStatus;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetPopularityUpdates;
using ZalriVio.SBA.Store.Contracts.GetSbaUpdates.GetRepositoryUpdates;
using ZalriVio.SBA.Store.Contracts.ShareSba;

namespace ZalriVio.SBA.Store.Client
{
    /// <summary>
    /// The script-based actions store service: each call sends its request with the caller's
    /// correlation id and answers with the status and the store's reply.
    /// </summary>
    public interface ISbaStoreClient
    {
        Task<ServiceResponse<CheckRepositoryUpdateStatusResponse>> CheckRepositoryUpdateStatus(CheckRepositoryUpdateStatusRequest request, Guid correlationId);
        Task<ServiceResponse<GetRepositoryUpdatesResponse>> GetRepositoryUpdates(GetRepositoryUpdatesRequest request, Guid correlationId);
        Task<ServiceResponse<DownloadSbaResponse>> DownloadSba(DownloadSbaRequest request, Guid correlationId);
        Task<ServiceResponse<GetSbaSummaryResponse>> GetSbaSummary(GetSbaSummaryRequest request, Guid correlationId);
        Task<ServiceResponse<CheckPopularityUpdateStatusResponse>> CheckPopularityUpdateStatus(CheckPopularityUpdateStatusRequest request, Guid correlationId);
        Task<ServiceResponse<GetEulaResponse>> GetEula(GetEulaRequest request, Guid correlationId);
        Task<ServiceResponse<GetPopularityUpdatesResponse>> GetPopularityUpdates(GetPopularityUpdatesRequest request, Guid correlationId);
        Task<ServiceResponse> ShareSba(ShareSbaRequest request, Guid correlationId);
    }
}
