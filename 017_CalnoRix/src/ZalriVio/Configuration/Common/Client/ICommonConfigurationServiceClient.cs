using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Contracts;

namespace ZalriVio.Configuration.Common.Client
{
    /// <summary>
    /// Client of the common configuration service (the configuration shared by all organizations):
    /// reads the modules changed since the versions the client holds.
    /// </summary>
    public interface ICommonConfigurationServiceClient
    {
        Task<ServiceResponse<PendingUpdatesResponse>> GetPendingUpdates(
            PendingUpdatesRequest request,
            Guid? correlationId = null,
            TimeSpan? timeout = null,
            CancellationToken cancellationToken = default);
    }
}
