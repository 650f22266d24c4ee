/*
 * Read client contract. It is activated with a service client factory and fetches pending updates
 * for the active components under a RequestMode. The updates come back paired with a correlation
 * id, and the request in progress can be cancelled.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.Configuration.Contracts;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface IReadCoreBaseConfigurationClient<in TComponent, in TClient>: IDeactivatable
        where TComponent : IBaseConfigurationComponent
        where TClient : class
    {
        void Activate(IServiceClientFactory<TClient> configServiceClientFactory);

        Task<(PendingUpdatesResponse pendingUpdates, Guid correlationId)> GetPendingUpdates(
            RequestMode requestMode,
            IReadOnlyCollection<TComponent> activeComponents);

        void CancelCurrentPendingUpdatesRequest();
    }
}
