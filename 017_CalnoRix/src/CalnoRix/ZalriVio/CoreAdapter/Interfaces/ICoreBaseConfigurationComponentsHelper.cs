/*
 * Contract for applying configuration to components, either from cached data or from a
 * PendingUpdatesResponse tagged with a correlation id. Both paths return a
 * CoreConfigurationSyncStatus, and cache data is built from a sync status and the components.
 */
using System;
using System.Collections.Generic;
using ZalriVio.Configuration.Contracts;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    /// <summary>
    /// TComponent is contravariant (in), so a helper written for a base component type also accepts
    /// collections of derived types.
    /// </summary>
    public interface ICoreBaseConfigurationComponentsHelper<in TComponent>
        where TComponent : IBaseConfigurationComponent
    {
        CoreConfigurationSyncStatus UpdateComponentsFromCache(
            CacheConfigurationData cacheData,
            IReadOnlyCollection<TComponent> components);

        CoreConfigurationSyncStatus UpdateComponents(
            PendingUpdatesResponse updatesResponse,
            IReadOnlyCollection<TComponent> components,
            Guid correlationId);

        CacheConfigurationData GetComponentsCacheData(
            CoreConfigurationSyncStatus syncStatus,
            IReadOnlyCollection<TComponent> components);
    }
}
