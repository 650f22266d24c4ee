/*
 * This class manages public configuration components against a core configuration service. On top
 * of the base manager it keeps a write client, a health-check loop and a tree-item update
 * dispatcher. Load starts the health loop and then runs the base load, wrapping failures of
 * cache-based loads. Activate starts the dispatcher after the base activation, and Deactivate
 * stops it, stops the health loop, disposes the instance's client factory and clears the
 * InstanceDescriptor. Cached module data is pushed out in two ways: PublishCoreCache sends
 * full-replace requests through the instance's service client, and PublishConfigurationCacheData
 * sends it through the write client.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Cache;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Models;
using CalnoRix.Configuration.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Contracts;
using System.IO;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class CorePublicConfigurationComponentManager : CoreBaseConfigurationComponentManager<IConfigurationComponent, IConfigurationComponentWithLegacyModeSupport, IConfigurationServiceClient>,
        ICorePublicConfigurationComponentManager, ICoreBaseConfigurationComponentManager<IConfigurationComponent, IConfigurationComponentWithLegacyModeSupport>, IDeactivatable
    {
        public CorePublicConfigurationComponentManager(
            IPublicConfiguration publicConfiguration,
            IConfigurationComponent[] components,
            IReadCorePublicConfigurationClient readCoreConfigurationClient,
            IWriteCoreConfigurationClient writeCoreConfigurationClient,
            IConfigurationCache configurationCache,
            ICorePublicConfigurationComponentsHelper configurationComponentsHelper,
            ICorePublicConfigurationSyncLoop configurationSyncLoop,
            ICoreConfigurationHealthSyncLoop configurationHealthSyncLoop,
            ITreeItemUpdateDispatcher treeItemUpdateDispatcher,
            ICorePublicConfigurationStatsInspector configurationStatsInspector,
            ISaveConfigurationCacheJob saveConfigurationCacheJob)
            : base(publicConfiguration, components, readCoreConfigurationClient, configurationCache, configurationComponentsHelper, configurationSyncLoop, configurationStatsInspector, saveConfigurationCacheJob)
        {
            // Only the three dependencies this class stores are null-checked here; the remaining
            // ones go straight to the base constructor.
            WriteClient = writeCoreConfigurationClient ?? throw new ArgumentNullException(nameof(writeCoreConfigurationClient));
            TreeItemUpdateDispatcher = treeItemUpdateDispatcher ?? throw new ArgumentNullException(nameof(treeItemUpdateDispatcher));
            HealthSyncLoop = configurationHealthSyncLoop ?? throw new ArgumentNullException(nameof(configurationHealthSyncLoop));
            foreach (IConfigurationComponent component in ConfigurationComponents)
            {
                // When a component signals that it is submitting changes, the read client's
                // current pending-updates request is cancelled; the handler is attached to every
                // component, not only the active ones.
                component.ChangesSubmitting += (sender, evt) => ReadCoreConfigurationClient.CancelCurrentPendingUpdatesRequest();
            }
        }

        protected override log4net.ILog Log => Logger;

        /// <summary>
        /// Fixed ten-minute interval; Load passes it to the health loop.
        /// </summary>
        private TimeSpan HealthCheckInterval => TimeSpan.FromMinutes(10);

        /// <summary>
        /// Gives the health loop's current view of the core service, which is only kept up to date
        /// once Load has activated the loop.
        /// </summary>
        public bool IsCoreConfigurationAccessible => HealthSyncLoop.IsCoreConfigAccessible;

        public override async Task Load(TimeSpan syncLoopInterval, CacheConfigurationData cacheConfigurationData)
        {
            try
            {
                Log.Debug("Starting check Core Configuration service health loop ...");
                // The health loop is started before the base load; if starting it fails, the error
                // is logged and rethrown, so the base load never runs.
                HealthSyncLoop.Activate(HealthCheckInterval);
            }
            catch (Exception ex)
            {
                Log.Error("Failed to activate Configuration health sync loop", ex);
                throw;
            }
            try
            {
                await base.Load(syncLoopInterval, cacheConfigurationData);
            }
            catch (OfflineRestrictionCrossedException)
            {
                // Rethrown unchanged so that the filtered clause below cannot wrap it, even when
                // cached data was supplied.
                throw;
            }
            catch (Exception ex) when (cacheConfigurationData != null)
            {
                // Only reached when cacheConfigurationData is non-null; with null cache data,
                // other exceptions propagate unwrapped because the filter is false.
                Log.Error("Failed to load cached public configuration", ex);
                throw new CachedConfigurationLoadFailedException("Failed to load cached public configuration", ex);
            }
        }

        public async Task<ISystemInfoComponent> LoadSystemInfoComponent(CacheConfigurationData cacheConfigurationData)
        {
            // Single throws unless exactly one component implements ISystemInfoComponent.
            var systemInfoComponent = ConfigurationComponents.Single(e => e is ISystemInfoComponent);

            var loadResult = await LoadComponentsData(new List<IConfigurationComponent> { systemInfoComponent }, cacheConfigurationData);

            // Returns null when the load reports missing configuration, so callers must handle a
            // null component.
            return !loadResult.Item1.IsConfigurationMissing ? systemInfoComponent as ISystemInfoComponent : null;
        }

        public MigrationData CreateMigrationData(PublicConfiguration publicConfig, int revision, long maxRevision)
        {
            // Selects components whose MinSupportedRevision lies above revision and at most
            // maxRevision; with revision 3 and maxRevision 5, minimums 4 and 5 are included and 3
            // and 6 are not.
            var modulesForImport = ConfigurationComponents.OfType<IConfigurationComponentWithLegacyModeSupport>()
                .Where(m => m.MinSupportedRevision > revision && m.MinSupportedRevision <= maxRevision)
                .Select(m => new ModuleForImport
                {
                    MinRevision = m.MinSupportedRevision,
                    ModuleName = m.ModelDescriptor.ModelName,
                    UpdatedObjects = m.GetModuleDataForMigration(publicConfig).ToList(),
                    ConfigurationVersion = m.ConfigurationVersion
                }).ToList();

            // ModulesForImport is an empty list, not null, when no component falls in the window.
            return new MigrationData
            {
                ModulesForImport = modulesForImport,
            };
        }

        public void PublishCoreCache()
        {
            var cache = LoadCacheData();
            if (cache == null)
            {
                // A missing cache is logged and ends the call without an error.
                Log.Info("event_name=PublishCoreCache state=NoCache");
                return;
            }

            // A missing descriptor, factory or client all yield null here and lead to the
            // exception below.
            var client = InstanceDescriptor?.ConfigurationServiceClientFactory?.GetServiceClient();
            if (client == null)
            {
                Log.Warn("event_name=PublishCoreCache state=NoClient");
                throw new InvalidOperationException("Publishing Core Cache: Configuration Client is Null.");
            }

            // One correlation id is shared by every module request in this publish.
            var correlationId = Guid.NewGuid();
            Log.Info($"event_name=PublishCoreCache state=Start correlation_id={correlationId}");
            try
            {
                foreach (var moduleData in cache.ModulesData)
                {
                    // Every module is sent as a full replacement; a module with null Objects is
                    // still sent, with null UpdatedObjects.
                    var request = new ApplyChangesRequest
                    {
                        FullReplace = true,
                        ConfigurationVersion = moduleData.ConfigurationVersion,
                        ModuleUpdate = new ModuleUpdateRequestData
                        {
                            ModuleName = moduleData.ModuleName,
                            UpdatedObjects = moduleData.Objects?.Select(x => x.ToObjectData()).ToList(),
                        },
                        TriggeredBy = "CachePublish",
                    };
                    Log.Warn($"event_name=PublishCoreCache state=InProgress module={moduleData.ModuleName} objects={moduleData.Objects?.Count()}");

                    // Blocks on each call in turn, so modules are sent one after another in cache
                    // order.
                    client.ApplyChanges(request, correlationId)
                        .GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                // The first failure stops the loop, so modules after the failing one are not sent.
                Log.Warn($"event_name=PublishCoreCache state=Failure correlation_id={correlationId}", ex);
                throw new InvalidOperationException("Publishing Core Cache: API Failure.", ex);
            }
            Log.Info($"event_name=PublishCoreCache state=Success correlation_id={correlationId}");
        }

        protected override async Task PublishConfigurationCacheData(CacheConfigurationData cachedData)
        {
            foreach (var module in cachedData.ModulesData)
            {
                // Unlike PublishCoreCache, modules without an object list are skipped here.
                if (module.Objects == null)
                    continue;

                var updateModuleRequestData = new ModuleUpdateRequestData
                {
                    ModuleName = module.ModuleName,
                    UpdatedObjects = module.Objects.Select(obj => obj.ToObjectData()).ToList(),
                };

                // The icon type comes from the component whose model name matches the module; with
                // no match the default value is used, and two matches make SingleOrDefault throw.
                var moduleIconType = ConfigurationComponents.SingleOrDefault(c => c.ModelDescriptor.ModelName.Equals(module.ModuleName))?.ModuleIconType ?? default(ConfigurationItemIconType);

                // Each module is awaited before the next one starts.
                await WriteClient.PublishComponentsState(updateModuleRequestData, module.ConfigurationVersion, moduleIconType,  new OperationDescriptor(true));
            }
        }

        public override void Activate(ConfigurationInstanceDescriptor instanceDescriptor)
        {
            base.Activate(instanceDescriptor);
            // The dispatcher is started only after the base activation has finished.
            TreeItemUpdateDispatcher.Activate();
        }

        protected override TimeSpan GetAllowedOfflineTime(ConfigurationInstanceDescriptor instanceDescriptor)
        {
            // MaxTimeOfflineInMinutes maps directly, so 30 gives a 30-minute allowance.
            return TimeSpan.FromMinutes(instanceDescriptor.MaxTimeOfflineInMinutes);
        }

        public override void Deactivate()
        {
            // Dispatcher and health loop stop before the base deactivation; the factory is then
            // disposed and cleared, so a later PublishCoreCache finds no client and throws.
            TreeItemUpdateDispatcher.Deactivate();
            HealthSyncLoop.Deactivate();
            base.Deactivate();
            if (InstanceDescriptor?.ConfigurationServiceClientFactory != null)
            {
                InstanceDescriptor.ConfigurationServiceClientFactory.Dispose();
                InstanceDescriptor.ConfigurationServiceClientFactory = null;
            }
            InstanceDescriptor = null;
        }

        public void ReactivateComponents(int fromRevision, int toRevision)
        {
            Log.Info($"Reactivating components from revision {fromRevision} to {toRevision} ...");

            TreeItemUpdateDispatcher.Deactivate();

            // Deactivates the components supported by the old revision.
            GetConfigurationComponentsSupportedByRevision(fromRevision).ForEach(component => component.Deactivate());

            // The sync loop, read client and cache-save job are stopped here and are not restarted
            // by this method.
            ConfigurationSyncLoop.Deactivate();
            ReadCoreConfigurationClient.Deactivate();
            SaveConfigurationCacheJob.Deactivate();

            ActiveComponents = null;

            // Activates the components supported by the new revision using the current
            // InstanceDescriptor, so this must run while the manager is activated.
            GetConfigurationComponentsSupportedByRevision(toRevision).ForEach(component => component.Activate(InstanceDescriptor));

            TreeItemUpdateDispatcher.Activate();

            Log.Info($"Reactivated components from revision {fromRevision} to {toRevision}");
        }

        protected override string GetCacheDirectoryPath()
        {
            // Needs a non-null InstanceDescriptor; the instance name becomes one directory level
            // under the persistent folder.
            return Path.Combine(Utils.PersistentFolder, A.FHP.P, InstanceDescriptor.Name, A.FHP.J);
        }

        protected override async Task WaitingForConfigurationValidation()
        {
            const int checkIntervalMs = 100;

            Log.Debug($"event_name=WaitingForConfigurationValidation");
            // Polls every 100 ms until no active component has pending changes; there is no
            // timeout, so it waits as long as any change stays pending.
            while (ActiveComponents.Any(component => component.HasPendingChanges))
            {
                await Task.Delay(TimeSpan.FromMilliseconds(checkIntervalMs)).ConfigureAwait(false);
            }

            Log.Debug($"event_name=CompletedConfigurationValidation");
        }

        protected readonly IWriteCoreConfigurationClient WriteClient;
        private readonly ICoreConfigurationHealthSyncLoop HealthSyncLoop;
        private readonly ITreeItemUpdateDispatcher TreeItemUpdateDispatcher;

        /// <summary>
        /// The logger has a fixed name, and the Log override returns it to the base class.
        /// </summary>
        private readonly log4net.ILog Logger = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.CorePublicConfigurationComponentManager");
    }
}
