using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Contracts;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Cache;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    /// <summary>
    /// 'Core Configuration Component Manager' class that provide functions for reading and handling
    /// 'Core Configuration Component' classes using a 'Core Configuration Client'
    /// </summary>
    public abstract partial class CoreBaseConfigurationComponentManager<TComponent, TLegacyComponent, TClient> 
        where TComponent : IBaseConfigurationComponent
        where TLegacyComponent : IBaseConfigurationComponentWithLegacyModeSupport
        where TClient : class
    {
        private readonly IPublicConfiguration _publicConfiguration;
        protected readonly ISaveConfigurationCacheJob SaveConfigurationCacheJob;

        /// <summary>
        /// 'Core Configuration Sync Loop' instance to ensure that the configuration is up to date
        /// </summary>
        protected readonly ICoreBaseConfigurationSyncLoop<TComponent> ConfigurationSyncLoop;

        /// <summary>
        /// 'Core Configuration Client' instance to read the configuration
        /// </summary>
        protected readonly IReadCoreBaseConfigurationClient<TComponent, TClient> ReadCoreConfigurationClient;

        /// <summary>
        /// List of 'Configuration Components' to manage
        /// </summary>
        protected readonly List<TComponent> ConfigurationComponents;

        private readonly IConfigurationCache _configurationCache;
        private readonly ICoreBaseConfigurationComponentsHelper<TComponent> _configurationComponentsHelper;
        private readonly ICoreBaseConfigurationStatsInspector _configurationStatsInspector;

        /// <summary>
        /// Logger to use
        /// </summary>
        protected abstract ILog Log { get; }

        /// <summary>
        /// Creates a new instance of 'Core Configuration Component Manager' class
        /// </summary>
        /// <param name="publicConfiguration">public configuration to use it's revision to detect changes</param>
        /// <param name="components">'Configuration Components' to manage</param>
        /// <param name="readCoreConfigurationClient">'Core Configuration Client' instance to read the configuration</param>
        /// <param name="configurationCache">'Configuration Cache' instance to read/save cache of the configuration</param>
        /// <param name="configurationComponentsHelper">Helper for the 'Configuration Component' classes</param>
        /// <param name="configurationSyncLoop">'Core Configuration Sync Loop' instance operation</param>
        /// <param name="configurationStatsInspector">'Core Configuration Stats Inspector' instance operation</param>
        /// <param name="saveConfigurationCacheJob">'Save Configuration Cache Job' instance operation</param>
        protected CoreBaseConfigurationComponentManager(IPublicConfiguration publicConfiguration,
            TComponent[] components,
            IReadCoreBaseConfigurationClient<TComponent, TClient> readCoreConfigurationClient,
            IConfigurationCache configurationCache,
            ICoreBaseConfigurationComponentsHelper<TComponent> configurationComponentsHelper,
            ICoreBaseConfigurationSyncLoop<TComponent> configurationSyncLoop,
            ICoreBaseConfigurationStatsInspector configurationStatsInspector, 
            ISaveConfigurationCacheJob saveConfigurationCacheJob)
        {
            // The array is copied to a list, so sorting and later changes never touch the caller's
            // array.
            ConfigurationComponents = components?.ToList() ?? throw new ArgumentNullException(nameof(components));
            ReadCoreConfigurationClient = readCoreConfigurationClient ?? throw new ArgumentNullException(nameof(readCoreConfigurationClient));
            _configurationCache = configurationCache ?? throw new ArgumentNullException(nameof(configurationCache));
            _configurationComponentsHelper = configurationComponentsHelper ?? throw new ArgumentNullException(nameof(configurationComponentsHelper));
            ConfigurationSyncLoop = configurationSyncLoop ?? throw new ArgumentNullException(nameof(configurationSyncLoop));
            _configurationStatsInspector = configurationStatsInspector ?? throw new ArgumentNullException(nameof(configurationStatsInspector));
            SaveConfigurationCacheJob = saveConfigurationCacheJob ?? throw new ArgumentNullException(nameof(saveConfigurationCacheJob));
            // This is not null-checked, unlike the other dependencies. The revision property
            // dereferences it on every read.
            _publicConfiguration = publicConfiguration;

            // The list is kept in ascending Priority order, so activation and deactivation always
            // follow priority.
            ConfigurationComponents.Sort((c1, c2) => c1.ModelDescriptor.Priority.CompareTo(c2.ModelDescriptor.Priority));
        }

        /// <summary>
        /// Current configuration revision
        /// </summary>
        private long _configurationRevision => _publicConfiguration.Revision;

        /// <summary>
        /// 'Configuration Instance Descriptor' instance
        /// </summary>
        protected ConfigurationInstanceDescriptor InstanceDescriptor { get; set; }

        /// <summary>
        /// List of currently active components
        /// </summary>
        protected IReadOnlyCollection<TComponent> ActiveComponents { get; set; }

        /// <summary>
        /// The value of maximum allowed time for offline work with cached configuration
        /// </summary>
        private TimeSpan AllowedOfflineTime { get; set; }

        /// <summary>
        /// Gets the value indicating whether the configuration was loaded
        /// </summary>
        public bool IsConfigurationLoaded { get; internal set; }

        /// <summary>
        /// Gets the instances of 'Configuration Components' that support legacy mode.
        /// </summary>
        public IReadOnlyCollection<TLegacyComponent> GetLegacyConfigurationComponentHandlers() => ConfigurationComponents.OfType<TLegacyComponent>().ToArray();

        /// <summary>
        /// Gets the allowed amount of time for offline operation
        /// </summary>
        protected abstract TimeSpan GetAllowedOfflineTime(ConfigurationInstanceDescriptor instanceDescriptor);

        /// <summary>
        /// Performs activation of the 'Core Configuration Component Manager'
        /// </summary>
        /// <param name="instanceDescriptor"><see cref="ConfigurationInstanceDescriptor"/> object to use</param>
        public virtual void Activate(ConfigurationInstanceDescriptor instanceDescriptor)
        {
            // A null descriptor leaves the manager inactive. InstanceDescriptor stays null, so
            // SaveDataToCache does nothing.
            if (instanceDescriptor == null)
            {
                Log.Debug("Skipping activation of 'Core Configuration Component Manager' because instance descriptor is null");
                return;
            }

            _configurationStatsInspector.Activate();

            InstanceDescriptor = instanceDescriptor;

            foreach (var component in ConfigurationComponents)
            {
                Log.Debug($"Activating component {component.GetType().Name} ...");
                component.Activate(InstanceDescriptor);
            }

            // This is read by LoadComponentsData, so Activate must run before Load for the offline
            // limit to apply.
            AllowedOfflineTime = GetAllowedOfflineTime(instanceDescriptor);
        }

        /// <summary>
        /// Performs deactivation of the 'Core Configuration Component Manager'
        /// </summary>
        public virtual void Deactivate()
        {
            // The job is stopped first so no scheduled save overlaps the final one. That final
            // save runs while ActiveComponents and the sync status are still set, since both are
            // cleared or stopped below.
            SaveConfigurationCacheJob.Deactivate();
            SaveDataToCache();

            ConfigurationComponents.ForEach(c => c.Deactivate());
            ConfigurationSyncLoop.Deactivate();
            ReadCoreConfigurationClient.Deactivate();
            _configurationStatsInspector.Deactivate();

            IsConfigurationLoaded = false;
            // Clearing this makes any later SaveDataToCache call a no-op until the next Load.
            ActiveComponents        = null;
        }

        /// <summary>
        /// Gets collection of 'Configuration Components' that support specified revision
        /// </summary>
        protected IReadOnlyCollection<TComponent> GetConfigurationComponentsSupportedByRevision(long revision) =>
            ConfigurationComponents
                .Where(c => c.IsSupportedForRevision(revision))
                .OrderBy(c => c.ModelDescriptor.Priority)
                .ToList();

        /// <summary>
        /// Loads the initial configuration and validates it. Resulting in the switch to sync loop if configuration it's valid
        /// </summary>
        /// <param name="syncLoopInterval">The amount of time between two consecutive runs of sync loop</param>
        /// <param name="cacheConfigurationData"> The configuration data for the cache </param>
        public virtual async Task Load(TimeSpan syncLoopInterval, CacheConfigurationData cacheConfigurationData)
        {
            try
            {
                Log.Info($"Loading 'Core Configuration Component Manager' at revision {_configurationRevision} ...");

                // Only components that report support for the current public revision take part in
                // loading, syncing and caching. All components are still validated.
                ActiveComponents = GetConfigurationComponentsSupportedByRevision(_configurationRevision);

                var dataLoadResult = await LoadComponentsData(ActiveComponents, cacheConfigurationData).ConfigureAwait(false);

                var coreConfigurationSyncStatus = dataLoadResult?.Item1;
                var configurationData = dataLoadResult?.Item2;

                // Publishing happens only when the status says the server has no configuration and
                // a cache was passed in. The cache data returned by LoadComponentsData is the same
                // object the caller passed, after any module pruning done by LoadCacheData.
                if (coreConfigurationSyncStatus is { IsConfigurationMissing: true } && configurationData != null)
                {
                    Log.Info("The configuration is missing on server side and there is a configuration in local cache. Starting publish configuration from local cache to the server.");
                    await PublishConfigurationCacheData(configurationData);
                    Log.Info("Finished publish of the configuration from local cache to the server.");
                }

                // Validation is forced only when no cache was supplied, meaning the components
                // hold server data or nothing at all.
                await ValidateConfiguration(cacheConfigurationData == null).ConfigureAwait(false);

                // The sync loop and cache save job start only when some component supports the
                // current revision. Otherwise the manager is still marked loaded, with no
                // background sync.
                if (ActiveComponents != null && ActiveComponents.Any())
                {
                    Log.Debug("Starting configuration synchronization loop ...");

                    // The initial status is passed along, so the loop continues from what the
                    // cache or the first fetch established. It may be null when no components were
                    // active.
                    ConfigurationSyncLoop.Activate(ActiveComponents, 
                                                   coreConfigurationSyncStatus, 
                                                   AllowedOfflineTime, 
                                                   syncLoopInterval);
                    // Saving is handed to the job as a callback, and SaveDataToCache skips the
                    // save until the sync loop has a status.
                    SaveConfigurationCacheJob.Activate(SaveDataToCache);
                    await WaitingForConfigurationValidation();
                }

                IsConfigurationLoaded = true;

                Log.Info("'Core Configuration Component Manager' was loaded successfully");
            }
            catch (Exception exception)
            {
                Log.Error("An error occurred while loading 'Core Configuration Component Manager'", exception);
                throw;
            }
        }

        protected virtual Task WaitingForConfigurationValidation()
        {
            return Task.CompletedTask;
        }

        protected virtual Task PublishConfigurationCacheData(CacheConfigurationData cachedData)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Loads data for configuration components from the local cache and then from the configuration service.
        /// Fails when no data could be fetched and the cached configuration is missing or outdated.
        /// </summary>
        /// <param name="components"> Components for which is required to load configuration data.</param>
        /// <param name="cacheConfigurationData"> The cached configuration data</param>
        protected async Task<Tuple<CoreConfigurationSyncStatus, CacheConfigurationData>> LoadComponentsData(IReadOnlyCollection<TComponent> components, CacheConfigurationData cacheConfigurationData)
        {
            Log.Info("Loading components data ...");

            // An empty component set returns null instead of a tuple. Load handles this through
            // its null-conditional reads, and skips both publishing and the sync loop.
            if (!components.Any())
            {
                Log.Debug("No active components were found");
                return null;
            }

            CoreConfigurationSyncStatus result = null;

            if (cacheConfigurationData != null)
            {
                // Components are filled from the cache first, so pending updates fetched
                // afterwards are applied on top of the cached values.
                result = _configurationComponentsHelper.UpdateComponentsFromCache(cacheConfigurationData, components);
            }

            var pendingUpdates = await GetPendingUpdates(components).ConfigureAwait(false);

            // A successful server fetch always wins over the status derived from the cache, even
            // when the cache was newer.
            if (pendingUpdates != null)
            {
                result = pendingUpdates;
            }
            else if (result == null || (!result.IsConfigurationMissing && result.IsConfigurationOutdated(AllowedOfflineTime)))
            {
                Log.Warn($"Configuration is outdated: LastSuccessfulConnectionTimestamp={result?.LastSuccessfulConnectionTimestamp:s}. AllowedOfflineTime={AllowedOfflineTime:g}");
                // When there was no cache at all, the subtraction involving a null timestamp
                // yields null, so the reported offline duration becomes TimeSpan.Zero.
                throw new OfflineRestrictionCrossedException((DateTime.UtcNow - result?.LastSuccessfulConnectionTimestamp).GetValueOrDefault(), AllowedOfflineTime);
            }

            Log.Info("The data for components was loaded successfully");
            return new Tuple<CoreConfigurationSyncStatus, CacheConfigurationData>(result, cacheConfigurationData);
        }

        private async Task<CoreConfigurationSyncStatus> GetPendingUpdates(IReadOnlyCollection<TComponent> components)
        {
            Log.Info("Loading initial data from configuration service ...");

            try
            {
                var pendingUpdatesResult = await ReadCoreConfigurationClient.GetPendingUpdates(RequestMode.InitialSync, components)
                                                                            .ConfigureAwait(false);

                Log.Debug("Updating components with initial data from configuration service ...");

                // Item1 and Item2 of the fetch result are passed straight to the helper. The
                // status it returns becomes the load result.
                return _configurationComponentsHelper.UpdateComponents(pendingUpdatesResult.Item1, components, pendingUpdatesResult.Item2);
            }
            catch (BaseProtobufClientException exception)
            {
                Log.Error("Initial GetPendingUpdates call has failed. " + sxDebug.GetRecursiveException(exception));
                return null;
            }
        }

        /// <summary>
        /// Validates the configuration of all components
        /// </summary>
        private async Task ValidateConfiguration(bool forceValidation)
        {
            Log.Info("Validating configuration ...");
            // Every managed component is validated, including ones inactive at this revision.
            // Validations run concurrently, and the first failure surfaces from WhenAll.
            await Task.WhenAll(ConfigurationComponents.Select(c => c.ValidateConfiguration(forceValidation)).ToArray()).ConfigureAwait(false);

            Log.Info("Configuration was validated successfully");
        }

        public void SaveDataToCache()
        {
            // Nothing is written before activation and a successful load, or while the sync loop
            // has no status. This keeps an empty or unknown state from overwriting a good cache.
            if (InstanceDescriptor == null || ActiveComponents == null || !ActiveComponents.Any() || ConfigurationSyncLoop.SyncStatus == null)
                return;

            var cacheData = _configurationComponentsHelper.GetComponentsCacheData(ConfigurationSyncLoop.SyncStatus, ActiveComponents);

            _configurationCache.StoreCacheConfigurationData(GetCacheDirectoryPath(), cacheData);
        }

        /// <summary>
        /// Gets the path for the cache directory
        /// </summary>
        protected abstract string GetCacheDirectoryPath();

        public CacheConfigurationData LoadCacheData()
        {
            // Loads every module whose configuration version still matches.
            return LoadCacheData(c => true);
        }

        /// <summary>
        /// Loads the configuration cache data 
        /// </summary>
        /// <param name="shouldLoadComponentCache"> Gets the variable indicating whether cached configuration from the components should be loaded</param>
        /// <returns> The cached configuration data</returns>
        public CacheConfigurationData LoadCacheData(Func<TComponent, bool> shouldLoadComponentCache)
        {
            CacheConfigurationData cache;

            try
            {
                // Any read or parse failure is logged and treated as having no cache, so startup
                // falls back to the server.
                cache = _configurationCache.LoadCacheConfigurationData(GetCacheDirectoryPath());
            }
            catch (Exception exception)
            {
                Log.Error("Failed to load local configuration cache", exception);
                return null;
            }

            if (cache?.ModulesData == null)
            {
                Log.Info("Cache data is missing");
                return null;
            }

            // Iterates over a copy, because entries are removed from ModulesData inside the loop.
            foreach (var moduleData in cache.ModulesData.ToList())
            {
                var component = ConfigurationComponents.FirstOrDefault(c => moduleData.ModuleName == c.ModelDescriptor.ModelName);

                // A single unknown module discards the whole cache, not just that module.
                if (component == null)
                {
                    Log.Warn($"Cache data contains module {moduleData.ModuleName} that has no matching component in this version. Ignoring the whole cache");
                    return null;
                }

                // A version mismatch drops only that module's data. The rest of the cache remains
                // usable.
                if (component.ConfigurationVersion != moduleData.ConfigurationVersion)
                {
                    Log.Warn(
                             $"Cache data for module {moduleData.ModuleName} is obsolete. Cache version - {moduleData.ConfigurationVersion}, current version - {component.ConfigurationVersion}");
                    cache.ModulesData.Remove(moduleData);
                }
                else if (!shouldLoadComponentCache(component))
                {
                    Log.Info($"Removing cache data for module {moduleData.ModuleName} due to predicate condition");
                    cache.ModulesData.Remove(moduleData);
                }
            }

            Log.Info($"Loaded cache data. LastSuccessfulConnectionTimestamp={cache.LastSuccessfulConnectionTimestamp:s}. Version={cache.Version}");

            return cache;
        }

        public void DeleteCacheData()
        {
            // Deletion failures are logged and swallowed, so callers never see an exception from
            // this method.
            try
            {
                _configurationCache.DeleteCacheConfigurationData(GetCacheDirectoryPath());
            }
            catch (Exception exception)
            {
                Log.Error("Failed to Delete local configuration cache", exception);
            }
        }
    }
}
