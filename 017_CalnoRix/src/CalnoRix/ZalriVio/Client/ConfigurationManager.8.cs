/*
 * Loads the common and public configurations, reloads the public one silently after a save, and
 * settles items that conflict on save. Both loaders follow the same order: keep the descriptor,
 * subscribe a handler to its ConfigurationServiceChanged event, activate the matching core
 * component manager, and then choose a path by revision. For revisions below 5, the adapter's
 * ConnectAndLoad also runs through YNP before the components load from cached data. The silent
 * reload reuses the stored public descriptor and reactivates components between the two revisions.
 * It restarts the adapter's sync loop only for target revisions below 5.
 */
using System;
using System.Linq;
using System.Data.OleDb;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Security.Cryptography;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Render.Protobuf;
using CalnoRix.Security.Sessions;
using CalnoRix.Configuration.Common;
using log4net;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.ConfigurationMetaData;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.VirtualMonitor;
using CalnoRix.Configuration.MetaData;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Converters;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Exceptions;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Validators;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.MIS.Integrations;
using CalnoRix.Core.Data.Interfaces;
using CalnoRix.ZalriVio.ClientLoader;
using ZalriVio.ServiceDiscovery.Common;
using ZalriVio.UserManagement.Core.Options;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Inits configuration by proper class
    /// </summary>
    public partial class ConfigurationManager : ICloudServicesConsumer, IPrivateConfiguration, ILocalNodeConfig
    {
        #region LOADING CONFIGURATION

        /// <summary>
        /// The descriptor is activated and passed to NNP before the revision check, and the cache
        /// is read before Load consumes it. On failure, this method only logs and rethrows; it does
        /// not unload as the public loader does.
        /// </summary>
        public async Task LoadCommonConfiguration(CommonConfigurationInstanceDescriptor instanceDescriptor, bool allowConfigurationInteractions)
        {
            try
            {
                ConfigurationManager.Q.Info("Loading common configuration");
                UW = instanceDescriptor;
                this.UW.ConfigurationServiceChanged += this.CNP;

                this.CoreCommonConfigurationComponentManager.Activate(instanceDescriptor);

                NNP(instanceDescriptor);

                // Example: when MP.Revision is 4, the adapter path runs here and the PW step below
                // is skipped. When it is 5 or more, only the PW step runs.
                if (MP.Revision < 5)
                {
                    YNP(CommonConfigurationAdapter.ConnectAndLoad(UW));
                }

                var cachedConfig = CoreCommonConfigurationComponentManager.LoadCacheData();
                await CoreCommonConfigurationComponentManager.Load(UIP, cachedConfig).ConfigureAwait(false);

                // The revision is read again after the awaited load, so this check sees whatever
                // value it holds at that point.
                if (MP.Revision >= 5)
                {
                    PW.HandleConfigLoad(ENP());
                }

                Q.Info("Common configuration was loaded successfully");
            }
            catch (Exception exception)
            {
                Q.Error("Failed to load common configuration", exception);

                throw;
            }
        }

        #endregion

        #region VALIDATION OF PUBLIC CONFIGURATION

        /// <summary>
        /// afterLoadAction runs after the core components have loaded and before QNP. It is
        /// awaited, so an exception from it also takes the failure path below, which unloads the
        /// configuration.
        /// </summary>
        public async Task LoadPublicConfiguration(ZalriVioInstanceDescriptor configItem, Func<Task> afterLoadAction)
        {
            try
            {
                ConfigurationManager.Q.Info("Loading public configuration ...");

                QW = configItem;
                QW.ConfigurationServiceChanged += this.UZP;
               
                this.CoreConfigurationComponentManager.Activate(configItem);

                this.INP(configItem);

                var cachedConfigData = this.CoreConfigurationComponentManager.LoadCacheData();

                // Starts at 0, so a missing SystemInfo component, a missing revision or a failed
                // read all select the legacy path below.
                int revision = 0;

                try
                {
                    var systemInfoComponent = await this.CoreConfigurationComponentManager.LoadSystemInfoComponent(cachedConfigData);
                    revision = systemInfoComponent?.Object?.Revision ?? 0;
                }
                catch (Exception e)
                {
                    Q.Error($"Failed to load revision from SystemInfo component.",e);
                }

                // Example: revision 0 or 4 runs ZNP and the adapter's ConnectAndLoad. Revision 5
                // skips the adapter and gives MP a default configuration named after the
                // descriptor's DisplayName, together with the revision.
                if (revision < 5)
                {
                    this.ZNP();

                    YNP(ConfigurationAdapter.ConnectAndLoad(configItem));
                }
                else
                {
                    MP.HandleLegacyConfigLoad(CreateDefaultConfiguration(QW.DisplayName), revision);
                }

                await this.CoreConfigurationComponentManager.Load(UIP, cachedConfigData).ConfigureAwait(false);

                MP.HandleCoreConfigLoad();

                await afterLoadAction();

                Q.Debug("Notifying about loaded configuration ...");

                await QNP();

                Q.Info("Public configuration was loaded successfully");

                cachedConfigData = null;
            }
            catch (Exception exception)
            {
                Q.Error("Failed to load public configuration", exception);

                // Only a CachedConfigurationLoadFailedException deletes the cached data, from both
                // the component manager and the adapter. Every failure unloads the public
                // configuration and rethrows.
                if (exception is CachedConfigurationLoadFailedException)
                {
                    Q.Warn("eventName=deletingConfigurationCacheDueToConfigurationLoadFailure");

                    this.CoreConfigurationComponentManager.DeleteCacheData();
 
                    ConfigurationAdapter.PurgeConfigurationCache();
                }

                Q.Warn("eventName=unloadingConfigurationDueToConfigurationLoadFailure");

                UnloadPublicConfiguration(false);

                throw;
            }
        }

        #endregion

        #region SILENT CONFIGURATION RELOAD

        /// <summary>
        /// Reloads configuration silently without showing any messages and/or dialog boxes.
        /// </summary>
        private async Task ReloadConfigurationSilently(ISaveDescriptor fromSaveDescriptor)
        {
            ConfigurationManager.Q.Info($"Silent reload from revision {fromSaveDescriptor.FromRevision} to {fromSaveDescriptor.ToRevision}");

            // A target revision of 0 ends the reload before anything is changed.
            if (fromSaveDescriptor.ToRevision == 0)
            {
                return;
            }

            if (this.QW != null)
            {
                this.QW.HasMetaData = true;
            }

            // The revision change and the component reactivation happen only when the core
            // components are already loaded. INP runs for the stored descriptor either way.
            if (CoreConfigurationComponentManager.IsConfigurationLoaded)
            {
                MP.ChangeRevision(fromSaveDescriptor.ToRevision);

                CoreConfigurationComponentManager.ReactivateComponents(fromSaveDescriptor.FromRevision, fromSaveDescriptor.ToRevision);
            }

            this.INP(this.QW);

            // Without a loaded public configuration nothing more is reloaded. Otherwise the sync
            // loop stops here and restarts at the end only for targets below 5.
            if (MP.IsPublicConfigurationLoaded)
            {
                ConfigurationAdapter.AbortSyncLoopJob();
            }
            else
            {
                return;
            }

            // A downgrade switches to offline mode and leaves the sync loop stopped. By this point
            // the revision change and reactivation above have already happened.
            if (fromSaveDescriptor.IsRevisionDowngrade)
            {
                ConfigurationManager.Q.Error("Revision downgrade is prohibited on the working environment. Application has been switched to the permanent Offline Mode. Please restart the Console/Monitor.");

                ConfigurationAdapter.SwitchToOfflineMode(false);

                return;
            }

            // Matches only components that implement IOfflineActivationComponent and report
            // IsOfflineComponent. The cast below reaches the LoadCacheData overload that takes
            // this predicate.
            Func<IConfigurationComponent, bool> isOfflineComponent = component =>
                component is IOfflineActivationComponent offlineComponent && offlineComponent.IsOfflineComponent;

            var currentSessionCacheData = ((ICoreBaseConfigurationComponentManager<IConfigurationComponent, IConfigurationComponentWithLegacyModeSupport>)CoreConfigurationComponentManager).LoadCacheData(isOfflineComponent);
            await CoreConfigurationComponentManager.Load(UIP, currentSessionCacheData);

            // Example: a reload from 3 to 4 restarts the sync loop, while a reload from 4 to 5
            // leaves it stopped.
            if (fromSaveDescriptor.ToRevision < 5)
            {
                ConfigurationAdapter.StartSyncLoopJob();
            }
        }

        #endregion

        #region Silent Configuration reloading

        /// <summary>
        /// Acts on the items that collide under the restriction named by the descriptor and leaves
        /// descriptor.OldestItem untouched in every branch. SharedSBA, and any name not listed
        /// here, changes nothing.
        /// </summary>
        private async Task ResolveConflictingItems(ConfigurationAdapterBase.ICachableSaveDescriptor descriptor)
        {
            switch (descriptor.RestrictionName)
            {
                case "SharedSBA":
                    return;

                case "FolderItem":

                    foreach (ConfigurationConflictItem item in descriptor.ConflictItems)
                    {
                        if (item == descriptor.OldestItem)
                        {
                            continue;
                        }

                        // Only simple folders are renamed, by appending a new GUID in parentheses:
                        // Reports becomes Reports (<new GUID>). Other tree items stay as they are.
                        cuTreeItem newTreeItem = item.ConfigurationObject as cuTreeItem;
                        if (newTreeItem.eType == GridObjectType.simpleFolder)
                        {
                            newTreeItem.sName = string.Format("{0} ({1})", newTreeItem.sName, Guid.NewGuid().ToString());
                        }
                    }
                    return;

                case "SingleMachine":
                case "ObjectKey":

                    foreach (ConfigurationConflictItem item in descriptor.ConflictItems)
                    {
                        if (item == descriptor.OldestItem)
                        {
                            continue;
                        }

                        // SIP receives each newer item together with its element info.
                        SIP(item.ConfigurationObject as cuTreeItem, item.ElementInfo);
                    }
                    return;

                case "SingleMonitor":

                    foreach (ConfigurationConflictItem item in descriptor.ConflictItems)
                    {
                        if (item == descriptor.OldestItem)
                        {
                            continue;
                        }

                        var monitorClient = item.ConfigurationObject as dorveTiaClientConfig;
                        // Newer monitor clients that exist in the monitor clients component are
                        // deleted there, one awaited call after another. Those not found are only
                        // cleared from their element info's metadata.
                        var monitorClientModel = RP.MonitorClientsComponent.GetMonitorClient(monitorClient.ClientId);

                        if (monitorClientModel != null)
                        {
                            await RP.MonitorClientsComponent.DeleteMonitorClient(monitorClientModel.ClientId, false);
                        }
                        else
                        {
                            item.ElementInfo.ClearOnlyFromMetaData();
                        }
                    }

                    return;
            }
        }

        #endregion 
    }
}
