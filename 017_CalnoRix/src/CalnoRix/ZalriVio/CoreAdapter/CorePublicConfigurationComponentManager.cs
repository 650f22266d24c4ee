/*
 * Runs the public configuration components on top of the shared base manager. It loads component
 * data from the cache, switches components between revisions, and pushes cached module state back
 * to the core service. The constructor checks the extra dependencies and hooks each component's
 * ChangesSubmitting event, so that a pending read of core updates is cancelled whenever a
 * component submits changes. Activate starts the base before the tree item dispatcher. Deactivate
 * stops the dispatcher and health loop before the base, then disposes and clears the client
 * factory and descriptor, so methods that read InstanceDescriptor need a prior Activate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Contracts;
using ZalriVio.Configuration.Common.Contracts;
using FolderTreeSync;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Cache;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    /// <summary>
    /// Adds to the base manager the write client, the tree item update dispatcher and the health
    /// sync loop, which the base constructor does not receive.
    /// </summary>
    public class CorePublicConfigurationComponentManager
        : CoreBaseConfigurationComponentManager<IConfigurationComponent, IConfigurationComponentWithLegacyModeSupport,
            IConfigurationServiceClient>, ICorePublicConfigurationComponentManager
    {
        private readonly IWriteCoreConfigurationClient _writeCoreConfigurationClient;

        private readonly ITreeItemUpdateDispatcher _treeItemUpdateDispatcher;

        private readonly ICoreConfigurationHealthSyncLoop _configurationHealthSyncLoop;

        private readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.CorePublicConfigurationComponentManager");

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
            ISaveConfigurationCacheJob saveConfigurationCacheJob
            ) : base(publicConfiguration, components, readCoreConfigurationClient, configurationCache,
            configurationComponentsHelper, configurationSyncLoop, configurationStatsInspector, saveConfigurationCacheJob)
        {
            // These three checks throw ArgumentNullException during construction rather than at
            // first use.
            _writeCoreConfigurationClient = writeCoreConfigurationClient ?? throw new ArgumentNullException(nameof(writeCoreConfigurationClient));
            _treeItemUpdateDispatcher = treeItemUpdateDispatcher ?? throw new ArgumentNullException(nameof(treeItemUpdateDispatcher));
            _configurationHealthSyncLoop = configurationHealthSyncLoop ?? throw new ArgumentNullException(nameof(configurationHealthSyncLoop));
            foreach (var component in ConfigurationComponents)
            {
                // The anonymous delegate ignores the event arguments, and the handlers are never
                // removed, so they stay attached for the components' lifetime.
                component.ChangesSubmitting += delegate { ReadCoreConfigurationClient.CancelCurrentPendingUpdatesRequest(); };
            }
        }

        protected override ILog Log => _log;

        private TimeSpan DefaultSyncLoopInterval => TimeSpan.FromMinutes(10);

        /// <summary>
        /// Read from the health loop on each access rather than stored here.
        /// </summary>
        public bool IsCoreConfigurationAccessible => _configurationHealthSyncLoop.IsCoreConfigAccessible;

        public override async Task Load(TimeSpan syncLoopInterval, CacheConfigurationData cacheConfigurationData)
        {
            await base.Load(syncLoopInterval, cacheConfigurationData);
        }

        public async Task<ISystemInfoComponent> LoadSystemInfoComponent(CacheConfigurationData cacheConfigurationData)
        {
            // Single throws InvalidOperationException when no component, or more than one,
            // implements ISystemInfoComponent.
            var systemInfoComponent = ConfigurationComponents.Single(ccc => ccc is ISystemInfoComponent);
            // Only this one component is loaded, and the second tuple value is discarded.
            var (initSyncStatus, _) = await LoadComponentsData(new List<IConfigurationComponent> { systemInfoComponent }, cacheConfigurationData);
            // Returns null rather than a half-loaded component when the sync status reports the
            // configuration as missing.
            return initSyncStatus.IsConfigurationMissing ? null : (ISystemInfoComponent)systemInfoComponent;
        }

        public MigrationData CreateMigrationData(PublicConfiguration publicConfig, int revision, long maxRevision)
        {
            // Only components with legacy mode support are considered. A module is imported when
            // its minimum revision is above the current revision and not above maxRevision. For
            // example, with revision 3 and maxRevision 5, minimum revisions 4 and 5 are included,
            // while 3 and 6 are not.
            return new MigrationData
            {
                ModulesForImport = ConfigurationComponents
                    .OfType<IConfigurationComponentWithLegacyModeSupport>()
                    .Where(cc => cc.MinSupportedRevision > revision &&  maxRevision >= cc.MinSupportedRevision)
                    .Select(cc => new ModuleForImport
                    {
                        MinRevision = cc.MinSupportedRevision,
                        ModuleName = cc.ModelDescriptor.ModelName,
                        UpdatedObjects = cc.GetModuleDataForMigration(publicConfig).ToList(),
                        ConfigurationVersion = cc.ConfigurationVersion
                    })
                    .ToList()
            };
        }

        /// <summary>
        /// This function pushes configuration cache on top of the Core component's current state.
        /// It Applies models' cached state onto the API, overriding existing machine state
        /// </summary>
        public void PublishCoreCache()
        {
            // Having no cache is not an error: the method logs and returns without contacting the
            // service.
            var cachedData = LoadCacheData();
            if (cachedData == null)
            {
                Log.Info("event_name=PublishCoreCache state=NoCache");
                return;
            }

            // A missing descriptor, factory or client all collapse to null here and end in the
            // same InvalidOperationException.
            var client = InstanceDescriptor?.ConfigurationServiceClientFactory?.GetServiceClient();
            if (client == null)
            {
                Log.Warn("event_name=PublishCoreCache state=NoClient");
                throw new InvalidOperationException("Publishing Core Cache: Configuration Client is Null.");
            }

            // One correlation id is shared by every module request, so the service calls and log
            // lines of one publish can be matched.
            var correlationId = Guid.NewGuid();
            Log.Info($"event_name=PublishCoreCache state=Start correlation_id={correlationId}");

            try
            {
                foreach (var moduleData in cachedData.ModulesData)
                {
                    // FullReplace replaces the module's state instead of merging it. When Objects
                    // is null, the null-conditional makes UpdatedObjects null, and the module is
                    // still sent.
                    var componentChangesData = new ApplyChangesRequest
                    {
                        FullReplace = true,
                        ConfigurationVersion = moduleData.ConfigurationVersion,
                        ModuleUpdate = new ModuleUpdateRequestData
                        {
                            ModuleName = moduleData.ModuleName,
                            UpdatedObjects = moduleData.Objects?.Select(o => o.ToObjectData()).ToList()
                        },
                        TriggeredBy = "CachePublish",
                    };
                    Log.Warn($"event_name=PublishCoreCache state=InProgress module={moduleData.ModuleName} objects={moduleData.Objects?.Count()}");

                    // Blocks on each call in turn and does not inspect the response. A failure
                    // stops the loop, and modules applied before it stay applied.
                    var response = client.ApplyChanges(componentChangesData, correlationId).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and rethrown as InvalidOperationException with the
                // original exception as the inner one.
                Log.Warn($"event_name=PublishCoreCache state=Failure correlation_id={correlationId}", e);
                throw new InvalidOperationException("Publishing Core Cache: API Failure.", e);
            }

            Log.Info($"event_name=PublishCoreCache state=Success correlation_id={correlationId}");
        }

        public override void Activate(ConfigurationInstanceDescriptor instanceDescriptor)
        {
            // The base activation runs first, so the dispatcher starts only after the base has
            // taken the descriptor.
            base.Activate(instanceDescriptor);
            _treeItemUpdateDispatcher.Activate();
        }

        protected override TimeSpan GetAllowedOfflineTime(ConfigurationInstanceDescriptor instanceDescriptor)
        {
            // Converts the descriptor's minutes directly; for example, 30 gives a 30-minute
            // allowance.
            return TimeSpan.FromMinutes(instanceDescriptor.MaxTimeOfflineInMinutes);
        }

        public override void Deactivate()
        {
            // The dispatcher and health loop stop before the base. The client factory is then
            // disposed and nulled, so a later PublishCoreCache finds no client and throws.
            _treeItemUpdateDispatcher.Deactivate();
            _configurationHealthSyncLoop.Deactivate();
            base.Deactivate();
            InstanceDescriptor?.ConfigurationServiceClientFactory?.Dispose();
            if (InstanceDescriptor != null)
                InstanceDescriptor.ConfigurationServiceClientFactory = null;
            InstanceDescriptor = null;
        }

        /// <summary>
        /// Stops the dispatcher so no tree updates reach components during the switch. It then
        /// deactivates the components supported at fromRevision, stops the sync loop, read client
        /// and cache save job, and activates the toRevision components with the same descriptor.
        /// The sync loop, read client and save job are not restarted by this method.
        /// </summary>
        public void ReactivateComponents(int fromRevision, int toRevision)
        {
            Log.Info($"Reactivating components from revision {fromRevision} to {toRevision} ...");

            _treeItemUpdateDispatcher.Deactivate();
            GetConfigurationComponentsSupportedByRevision(fromRevision).ForEach(cc => cc.Deactivate());

            ConfigurationSyncLoop.Deactivate();
            ReadCoreConfigurationClient.Deactivate();
            SaveConfigurationCacheJob.Deactivate();
            // Cleared so the from-revision set is no longer reported as active.
            ActiveComponents = null;
            GetConfigurationComponentsSupportedByRevision(toRevision).ForEach(cc => cc.Activate(InstanceDescriptor));

            _treeItemUpdateDispatcher.Activate();

            Log.Info($"Reactivated components from revision {fromRevision} to {toRevision}");
        }

        protected override async Task PublishConfigurationCacheData(CacheConfigurationData cachedData)
        {
            foreach (var moduleData in cachedData.ModulesData)
            {
                // Modules without objects are skipped entirely here, unlike PublishCoreCache,
                // which sends them with null objects.
                if (moduleData.Objects != null)
                {
                    var componentChangesData = new ModuleUpdateRequestData
                    {
                        ModuleName = moduleData.ModuleName,
                        UpdatedObjects = moduleData.Objects.Select(o => o.ToObjectData()).ToList()
                    };

                    // SingleOrDefault throws if two components share the module name. When no
                    // component matches, the icon type falls back to its default value.
                    var modelIconType = ConfigurationComponents.SingleOrDefault(c => c.ModelDescriptor.ModelName.Equals(moduleData.ModuleName))?.ModuleIconType ?? default;
                    // Modules are published one at a time, each awaited before the next.
                    await _writeCoreConfigurationClient.PublishComponentsState(componentChangesData, moduleData.ConfigurationVersion, modelIconType,
                        new OperationDescriptor(true));
                }
            }
        }

        protected override async Task WaitingForConfigurationValidation()
        {
            // Polls every 100 ms until no active component has pending changes. There is no
            // timeout, so the wait lasts as long as any component stays pending.
            const int waitInterval = 100;
            Log.Debug("event_name=WaitingForConfigurationValidation");
            while (ActiveComponents.Any(cc => cc.HasPendingChanges))
            {
                await Task.Delay(TimeSpan.FromMilliseconds(waitInterval)).ConfigureAwait(false);
            }
            Log.Debug("event_name=CompletedConfigurationValidation");
        }

        protected override string GetCacheDirectoryPath()
        {
            // The path is built as persistent folder, configuration segment, instance name, then
            // core segment. It dereferences InstanceDescriptor, so it is valid only while
            // activated.
            return Path.Combine(Utils.PersistentFolder, ServiceNameSegments.ConfigurationSegment, InstanceDescriptor.Name, ServiceNameSegments.CoreSegment);
        }
    }
}
