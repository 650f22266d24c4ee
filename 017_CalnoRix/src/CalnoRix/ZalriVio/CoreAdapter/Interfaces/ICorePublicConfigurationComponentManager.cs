/*
 * Extends the base manager with public component type arguments. It adds accessibility state,
 * creates migration data from a public configuration and revision values, reactivates components
 * between two revisions, publishes the core cache, and asynchronously loads a system info
 * component from cache data.
 */
using System.Threading.Tasks;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface ICorePublicConfigurationComponentManager : ICoreBaseConfigurationComponentManager<IConfigurationComponent, IConfigurationComponentWithLegacyModeSupport>
    {
        bool IsCoreConfigurationAccessible { get; }

        MigrationData CreateMigrationData(
            PublicConfiguration publicConfig,
            int revision,
            long maxRevision);

        void ReactivateComponents(int fromRevision, int toRevision);
        void PublishCoreCache();

        Task<ISystemInfoComponent> LoadSystemInfoComponent(Data.CacheConfigurationData cacheConfigurationData);
    }
}
