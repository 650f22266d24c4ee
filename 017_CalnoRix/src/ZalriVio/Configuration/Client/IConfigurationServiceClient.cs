using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Contracts;

namespace ZalriVio.Configuration.Client
{
    /// <summary>
    /// Client of the configuration service: sends a module's changes and reads the modules changed
    /// since the versions the client holds.
    /// </summary>
    public interface IConfigurationServiceClient : IDisposable
    {
        string Jwt { get; set; }

        bool CompressRequests { get; set; }

        bool CompressResponses { get; set; }

        Task<ServiceResponse<ApplyChangesResponse>> ApplyChanges(
            ApplyChangesRequest changes,
            Guid? correlationId = null,
            CancellationToken cancellationToken = default);

        Task<ServiceResponse<PendingUpdatesResponse>> GetPendingUpdates(
            PendingUpdatesRequest request,
            Guid? correlationId = null,
            TimeSpan? timeout = null,
            CancellationToken cancellationToken = default);

        Task<ServiceResponse> GetHealthLive(Guid? correlationId, CancellationToken cancellationToken);
    }
}
