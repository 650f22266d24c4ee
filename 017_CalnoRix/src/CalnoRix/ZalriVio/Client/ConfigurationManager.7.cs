/*
 * Loads the public configuration for an instance and reacts once it is loaded.
 * LoadPublicConfiguration activates the core components for the instance and reads the cached
 * data. It then reads the SystemInfo revision and picks one of two load paths: the provider and
 * adapter, or the legacy handler. After that it loads the core components, runs the caller's
 * action and starts background work. On failure it may clear caches, unloads the configuration and
 * rethrows. OnPublicConfigurationLoaded then applies limits, restrictions, security policy, the
 * site map and daily maintenance. Other methods fill in missing monitor cluster fields and push
 * app load time settings to agents.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.General;


namespace CalnoRix.ZalriVio.Client
{
    public partial class ConfigurationManager : ICloudServicesConsumer,
    IPrivateConfiguration,
    ILocalNodeConfig,
    IConfigurationConnectionStatus
    {
        /// <summary>
        /// Revision threshold: a SystemInfo revision below this value selects the provider and
        /// adapter path, and anything at or above it selects legacy handling.
        /// </summary>
        public const int LimitForLegacyConfigurationModeByRevision = 5;

        private async Task LoadPublicConfiguration(ZalriVioInstanceDescriptor instance,
            Func<Task> postLoadAction = null)
        {
            try
            {
                clientLogger.Info("Loading public configuration ...");

                // The instance is stored and subscribed to before activation, so service changes
                // raised during the load already reach this manager.
                zalriVioInstanceDescriptor = instance;
                zalriVioInstanceDescriptor.ConfigurationServiceChanged += OnConfigurationServiceChanged;
                CoreConfigurationComponentManager.Activate(instance);
                ActivateCoreConfigurationClients(instance);

                CacheConfigurationData cacheConfigurationData =
                    ((ICoreBaseConfigurationComponentManager<IConfigurationComponent, IConfigurationComponentWithLegacyModeSupport>)CoreConfigurationComponentManager).LoadCacheData();

                var legacyModeRelevantRevision = 0;
                try
                {
                    // Yields 0 when the component or its object is null. An exception is logged
                    // and also leaves 0, so the load continues on the provider path.
                    legacyModeRelevantRevision = (await CoreConfigurationComponentManager.LoadSystemInfoComponent(cacheConfigurationData))?.Object?.Revision ?? 0;
                }
                catch (Exception ex)
                {
                    clientLogger.Error("Failed to load revision from SystemInfo component.", ex);
                }

                // For example, revision 3 or a failed read (0) connects through a new provider,
                // while revision 5 hands a default configuration and the revision to the legacy
                // handler.
                if (legacyModeRelevantRevision < LimitForLegacyConfigurationModeByRevision)
                {
                    CreateConfigurationProvider();
                    // WaitForJobAndThrow makes a failed adapter load surface here, so it reaches
                    // the catch below.
                    WaitForJobAndThrow(ConfigurationAdapter.ConnectAndLoad(instance));
                }
                else
                {
                    publicConfigurationManager.HandleLegacyConfigLoad(
                        CreateDefaultConfiguration(zalriVioInstanceDescriptor.DisplayName),
                        legacyModeRelevantRevision);
                }

                // The core components are loaded from the same cached data read earlier, with the
                // sync loop interval.
                await CoreConfigurationComponentManager.Load(SyncLoopTimeSpan, cacheConfigurationData).ConfigureAwait(false);

                publicConfigurationManager.HandleCoreConfigLoad();
                // Runs the caller's action after the core load completes and before background
                // work starts.
                await postLoadAction();

                clientLogger.Debug($"Notifying about loaded configuration ...");
                await StartBackgroundWork();

                clientLogger.Info("Public configuration was loaded successfully");
            }
            catch (Exception ex)
            {
                clientLogger.Error("Failed to load public configuration", ex);
                // Only a cached-load failure clears both the component cache and the adapter
                // cache, so the next attempt starts without them. Other failures keep the caches.
                if (ex is CachedConfigurationLoadFailedException)
                {
                    clientLogger.Warn("eventName=deletingConfigurationCacheDueToConfigurationLoadFailure");
                    CoreConfigurationComponentManager.DeleteCacheData();
                    ConfigurationAdapter.PurgeConfigurationCache();
                }

                clientLogger.Warn("eventName=unloadingConfigurationDueToConfigurationLoadFailure");
                // Unloads before rethrowing, and the bare throw keeps the original exception and
                // stack for the caller.
                UnloadPublicConfiguration(false);
                throw;
            }
        }

        public async Task OnPublicConfigurationLoaded()
        {
            clientLogger.Debug("Entering OnPublicConfigurationLoaded()");

            // Policy fetching is created first, before limits, restrictions and the policy manager
            // notification that follow.
            CreatePolicyFetchingBeforeConfigurationWindowOpen();
            await RefreshColumnLimitsAsync();

            ApplyAdminRestrictions();

            //just notify policy manager that public config was loaded
            await SecurityPolicyFactory.Instance.OnPublicConfigurationLoaded(policyActivityAwaiter);
            RegisterSiteMap();
            // Overwrites the timestamp that RefreshColumnLimitsAsync set earlier, so it records
            // the end of the policy and site map steps.
            OnConfigurationLoadedTimeStamp = DateTime.Now;

            EnsureCustomSecurityPolicy();
            await InitializeAsync();

            if (!consoleEngine.IsMonitor)
            {
                if (consoleEngine.UIManager.MonitorUIManager != null)
                {
                    consoleEngine.UIManager.MonitorUIManager.OnConfigurationLoaded();
                }
            }

            clientLogger.DebugFormat("Start FirePublicConfigurationLoadedOnMainThread");
            // Fires the general loaded notification near the end, after setup, policy and
            // initialization have completed.
            publicConfigurationManager.HandleConfigLoad();
            clientLogger.DebugFormat("End FirePublicConfigurationLoadedOnMainThread");

            ScheduleDailyMaintenance();
        }

        private async Task RefreshColumnLimitsAsync()
        {
            try
            {
                await LoadSetupStateAsync();

                CheckColumnsLimits();
                SetAutoConnectOrganizationId();

                clientLogger.Debug("Loading security policy configuration.");
                clientLogger.Debug("Security policy settings were loaded.");

                LoadControllersLists();
                OnConfigurationLoadedTimeStamp = DateTime.Now;

                if (!consoleEngine.IsMonitor)
                {
                    if (consoleEngine.UIManager.MonitorUIManager != null)
                    {
                        consoleEngine.UIManager.MonitorUIManager.OnConfigurationLoaded();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error goes to the trace with the full exception description and is rethrown,
                // which stops OnPublicConfigurationLoaded at this step.
                sxTrace.WriteEvent(TraceEventType.Error,
                    "Unexpected error occurred during public configuration loaded.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                throw;
            }
        }

        private async Task AttachAllMonitorsFromPreMigrationVersionToToTheDefaultSiteAsync()
        {
            clientLogger.Debug("Attaching all of the Monitors from 7.X to 8.0 Default Site...");
            // Fixed site id assigned to monitors that have no cluster site.
            const string defaultSiteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";

            if (consoleEngine.MonitorClientsComponent.Model == null)
            {
                return;
            }

            var monitorsToUpdate = new List<MonitorClientModel>();
            foreach (var monitor in consoleEngine.MonitorClientsComponent.Model)
            {
                // Only monitors missing a site or a template are rebuilt. For example, site "S1"
                // with an empty template becomes site "S1" with template "all". All other fields
                // are copied, and the last two arguments are false.
                if (monitor.ClusterSite.IsNullOrEmpty() || monitor.ClusterTemplate.IsNullOrEmpty())
                {
                    var clusterSite = monitor.ClusterSite.IsNullOrEmpty() ? defaultSiteId : monitor.ClusterSite;
                    var clusterTemplate = monitor.ClusterTemplate.IsNullOrEmpty() ? "all" : monitor.ClusterTemplate;
                    var updatedMonitor = new MonitorClientModel(monitor.ServrFQDN, monitor.DomainFQDN, monitor.PublicDNSName,
                        monitor.NetBios, monitor.Port, monitor.ClientId, monitor.OrganizationId, monitor.OrganizationName,
                        clusterSite, monitor.ClusterNodeCapacity, clusterTemplate, monitor.IsMspMode, false, false);
                    monitorsToUpdate.Add(updatedMonitor);
                }
            }

            // The update is sent only when at least one monitor changed.
            if (monitorsToUpdate.Count > 0)
            {
                await consoleEngine.MonitorClientsComponent.UpdateMonitorClient(monitorsToUpdate, false, false);
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its errors; every exception
        /// is caught and logged here. It does nothing until the public configuration is loaded.
        /// </summary>
        public async void ApplyNewAppLoadTimeConfigForAls()
        {
            try
            {
                if (!publicConfigurationManager.IsPublicConfigurationLoaded)
                {
                    return;
                }

                await consoleEngine.GetProvider<IAgentConnectionProvider>().ApplyNewAppLoadTimeConfig(GetAppLoadTimeMonitoringConfig());
            }
            catch (Exception ex)
            {
                clientLogger.Error("An error occurred while applying App Load Time Monitoring Config updates.", ex);
            }
        }
    }
}
