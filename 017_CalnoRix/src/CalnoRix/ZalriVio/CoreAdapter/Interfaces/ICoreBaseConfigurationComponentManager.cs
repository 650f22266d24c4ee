/*
 * Contract for a component manager that is activated with an instance descriptor and loaded
 * asynchronously from cache data and a sync loop interval. It can save, load or delete its
 * component cache, exposes legacy-mode handlers and is deactivated through IDeactivatable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    /// <summary>
    /// Both type parameters are covariant (out), so a manager of derived component types can be
    /// used where a manager of base types is expected.
    /// </summary>
    public interface ICoreBaseConfigurationComponentManager<out TComponent, out TLegacyComponent> : IDeactivatable
        where TComponent : IBaseConfigurationComponent
        where TLegacyComponent : IBaseConfigurationComponentWithLegacyModeSupport
    {
        bool IsConfigurationLoaded { get; }
        IReadOnlyCollection<TLegacyComponent> GetLegacyConfigurationComponentHandlers();

        void Activate(ConfigurationInstanceDescriptor instanceDescriptor);
        Task Load(
            System.TimeSpan syncLoopInterval,
            CacheConfigurationData cacheConfigurationData);

        void SaveDataToCache();

        CacheConfigurationData LoadCacheData();
        CacheConfigurationData LoadCacheData(System.Func<TComponent, bool> shouldLoadComponentCache);

        void DeleteCacheData();
    }
}
