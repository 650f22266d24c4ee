/*
 * Loads the private configuration and then the common public configuration for the console client.
 * It chooses, by console kind and offline state, whether the public configuration cache is seeded
 * from an offline configuration, a local file, the monitor's per-client copy, the cloud
 * configuration location, or an existing cache. LoadPrivateConfiguration must run the version
 * converters, key-chain upload and proxy password decryption on a freshly loaded PrivateConfig.
 * LoadCommonConfiguration activates the common configuration client, joins the background local
 * load, waits for the instance descriptor, and initializes the adapter cache under
 * _configurationLock before dispatching the public configuration update to the main thread. Other
 * helpers probe configuration service providers in order, return or build fixed root folders, and
 * run post-load chores such as daily backups, security policy, controllers lists and the intro
 * video cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Common.Utils;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using ZalriVio.ConfigurationModels.Models.DeliveryAgents;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.Configuration.Contracts;
using ZalriVio.ConfigurationModels.Models.ConfigurationUserSettings;
using ZalriVio.ConfigurationModels.Models.Metrics;
using ZalriVio.ConfigurationModels.Models.PerOrganizationSettings;
using ZalriVio.ConfigurationModels.Models.Policies;
using ZalriVio.Core;
using log4net;
using Newtonsoft.Json;
using paClient.Core.Artifactory;
using paCommon;
using paCommon.Models;
using paCommon.Models.Metrics;
using smartCommon.Helpers;
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.AWSProxy;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.DB;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.UI;
using CalnoRix.Cryptography;
using CalnoRix.DataSources;
using CalnoRix.General;
using CalnoRix.Security;
using CalnoRix.Security.KeyChain;
using CalnoRix.Services;
using CalnoRix.UMPrivateCloud;
using UserManagement.DataContracts;
using ZalriVio.ConfigurationModels.Models.Metrics.MetricPacks;
using CalnoRix.Configuration.Services.ParamsCollecitons;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Managers;
using CalnoRix.ZalriVio.Client.Security;
using CalnoRix.ZalriVio.Client.CalnoRixFiles;
using CalnoRix.Common.Events;
using ZalriVio.ConfigurationModels.Models.CncActivityMonitor;
using Dashboards.Shared;
using Dashboards.Shared.ControlletsRibbon;
using Dashboards.Shared.Helpers;
using paCommon.Interfaces;
using CalnoRix.ZalriVio.Client.ControlletsSchemaSettings;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.UI.Dashboards.Controls.ControlletsRibbon;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponentsInterfaces;
using CalnoRix.ZalriVio.CoreInfrastructureInterfaces;
using CalnoRix.ZalriVio.Diagnostics;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.FilterEditorInfos;
using CalnoRix.ZalriVio.Store.EndpointHosts;
using CalnoRix.ZalriVio.Store.EndpointHosts.Private;
using Timer = System.Threading.Timer;

namespace CalnoRix.ZalriVio.Client
{
    using Console = System.Console;
    public partial class ConfigurationManager : ICloudServicesConsumer, IPrivateConfiguration, ILocalNodeConfig, IConfigurationConnectionStatus
    {
        public void LoadPrivateConfiguration()
        {
            // Cleared before loading so that a value left by an earlier load is not reported;
            // ApplyPrivateConfigurationConverters checks it only after the converters, key-chain
            // upload and version upgrades have run.
            IsKeyChainContainBadDecryptedPass = false;
            clientLogger.Debug("Load private configuration");
            // Each call replaces PrivateConfig with a new manager, so the converters below always
            // inspect data loaded by this call rather than a previous instance.
            PrivateConfig = new PrivateConfigMngr();
            PrivateConfig.LoadCommonPrivateConfig();
            clientLogger.Debug("Load private configuration completed");

            // Must follow LoadCommonPrivateConfig, because each converter's CanConvert decides
            // from the loaded PrivateConfig whether it applies.
            ApplyPrivateConfigurationConverters();
        }

        public async Task LoadCommonConfiguration(CommonConfigurationInstanceDescriptor instanceDescriptor)
        {
            SetCommonConfigDescriptor(instanceDescriptor);
            // When offline with MRU data already present the method stops here, so no core client
            // is activated, no cache is initialized and none of the adapter event handlers below
            // are subscribed.
            if (consoleEngine.IsOffline && IsMRUDataContained())
            {
                return;
            }
            CommonConfigurationInstanceDescriptor CommonInstance = GetCommonConfigDescriptor();

            // This receives GetInstanceDescriptor(), not the common descriptor just captured; a
            // null descriptor activates the client with a null factory because of the
            // null-conditional access.
            ActivateCoreCommonConfigurationClient(GetInstanceDescriptor());

            try
            {
                CalnoRix.Threading.Job loadingJob = null;

                // Monitor consoles either pump the main thread until login and then wait at most
                // two minutes for initialization, failure or explorer mode, or, outside check
                // mode, start the local configuration load as a background job that is joined
                // further down.
                if (consoleEngine.IsMonitor)
                {
                    if (consoleEngine.IsInitilizedFromConfigurationManager || consoleEngine.IsExplorer)
                    {
                        StartBackgroundWork();
                        Exe.WaitingViaSleep.WaitForCondition(() => (consoleEngine.IsInitilizedFromConfigurationManager || consoleEngine.InitializationFailed || consoleEngine.IsExplorer), 
                                "Wait for IsInitilizedFromConfigurationManager", TimeSpan.FromMinutes(2));
                    }
                    else
                    {
                        if (!consoleEngine.IsCheck)
                        {
                            ZalriVioInfo.ProductUsageStatistics.RecordAction(string.Format("Loading local configuration from machine {0}", Environment.MachineName));
                            // The job runs LoadLocalConfiguration in parallel with the steps
                            // below; its exceptions surface only when the job is joined after the
                            // descriptor wait, where they are logged and not rethrown.
                            loadingJob = CalnoRixJobs.CreateNone().StartNoWait((j) => LoadLocalConfiguration(CommonInstance), "Loading configurations", true, false);
                        }
                    }
                }

                // Setting the initial connection status runs on its own long-running task so it
                // overlaps the cache loading; it is joined, with a 30 second cap, only after the
                // cache source has been chosen inside the lock.
                Task setInitialStatus = Task.Factory.StartNew((_) =>
                {
                    SetInitialConnectionStatus(CommonInstance.ToString(), false);
                }, TaskCreationOptions.LongRunning);

                ConfigurationAdapter<PublicConfiguration>.CommonConfigurationFields cachedConfFields;
                // Whether this returns null decides, for monitor and UM-admin consoles, whether
                // the cache must be seeded straight from the cloud, and for maintenance consoles
                // whether the local file is read.
                PublicConfiguration cachedConfiguration = ConfigurationAdapter.LoadCachedConfiguration(out cachedConfFields);

                if (clientLogger.IsInfoEnabled)
                {
                    clientLogger.InfoFormat("Initializing configuration communicatoin at instance descriptor {0}.", CommonInstance);
                }

                // The remote log service is optional; TryGetService yields null when it is not
                // registered, and then it is simply not initialized.
                paCommon.Services.IRemoteLog rLogService = CalnoRix.Services.ServiceDirector.TryGetService<paCommon.Services.IRemoteLog>();
                if (rLogService != null)
                {
                    rLogService.InitConfigService();
                }

                // Non-monitor consoles block here until another thread sets
                // ZalriVioInstanceDescriptor; there is no timeout, so if it is never set this call
                // never returns. Monitor consoles skip the wait.
                while (ZalriVioInstanceDescriptor == null && !consoleEngine.IsMonitor)
                {
                    Thread.Sleep(100);
                }

                // The local load is joined only after the descriptor wait; a failure is logged and
                // loading continues with whatever configuration the steps below produce.
                if (null != loadingJob)
                {
                    try { loadingJob.WaitForCompletion(); loadingJob = null; }
                    catch (Exception exp)
                    {
                        clientLogger.Error("Loading configuration job thrown exception", exp);
                    }
                }
                bool initCacheFromCloudOnly = false;
                bool initCacheFromLocalFileOnly = false;
                // Everything that decides the cache source, the key-chain mode and the call to
                // InitCache runs under _configurationLock, so other holders of this lock never see
                // a half-initialized adapter.
                lock (_configurationLock)
                {
                    CalnoRix.Services.ServiceDirector.RegisterInClosing(ConfigurationAdapter);

                    // Subscribed before any cache loading so
                    // ConfigurationAdapter_CachedConfigurationNotFound can supply a fallback; it
                    // is removed again after the public configuration update has been dispatched.
                    ConfigurationAdapter.CachedConfigurationNotFound += ConfigurationAdapter_CachedConfigurationNotFound;
                    // In offline mode a generated offline configuration is loaded and published,
                    // and neither init flag is set, so the file loading after the key-chain step
                    // is skipped.
                    if (CommonInstance.OfflineMode)
                    {
                        clientLogger.Debug("Loading Offline configuration mode.");
                        PublicConfiguration offlineCfg = ConfigurationAdapter.CreateOfflineConfiguration();
                        ConfigurationAdapter.LoadConfiguration(offlineCfg);
                        ConfigurationAdapter.UpdatePublicConfiguration();
                    }
                    else
                    {
                        // Source selection: maintenance reads only the local file; monitor loads
                        // from the cloud when nothing is cached, else from its per-client files
                        // copy; UM-admin loads from the cloud when nothing is cached, else
                        // refreshes the private cloud configuration; every non-maintenance,
                        // non-monitor console then updates the configuration connection.
                        if (consoleEngine.IsMaintenance)
                        {
                            initCacheFromLocalFileOnly = true;
                        } 
                        else if (consoleEngine.IsMonitor)
                        {
                            if (cachedConfiguration == null)
                            {
                                initCacheFromCloudOnly = true;
                            }
                            else
                            {
                                // The monitor's cached copy is read from the per-client files
                                // path, and IsSetData marks the files cache as already populated.
                                ConfigurationAdapter.LoadConfigurationFile(Path.Combine(CalnoRixFilesManager.SmartxfilesPathForMonitorByClient
                                    , ConfigurationAdapter.PublicConfigurationFileName), Guid.Empty.ToString());
                                ConfigurationAdapter.CalnoRixFilesCache.IsSetData = true;
                            }
                        }
                        else
                        {
                            if (consoleEngine.IsUMAdmin)
                            {
                                if (cachedConfiguration == null)
                                {
                                    initCacheFromCloudOnly = true;
                                }
                                else
                                {
                                    try
                                    {
                                        UpdatePrivateCloudConfiguration(CommonInstance);
                                    }
                                    catch (Exception ex)
                                    {
                                        // The failure is classified by matching its message text:
                                        // the forbidden 'Negotiate' authentication case is logged
                                        // at Info as access denied, anything else as an error, and
                                        // in both cases loading continues.
                                        if (!ex.Message.Contains("The HTTP request was forbidden with client authentication scheme 'Negotiate'"))
                                        {
                                            clientLogger.Error("Failed to update private cloud configuration",ex);
                                        }
                                        else
                                        {
                                            clientLogger.Info("Failed to update private cloud configuration - Access denied");
                                        }
                                    }
                                }
                            }

                            UpdateConfigurationConnection(configurationConnectionState);
                        }
                    }

                    // The wait is capped at 30000 ms (30 s); its result is ignored, so loading
                    // proceeds even if the initial status has not been set yet.
                    setInitialStatus.Wait(30000);

                    // An in-memory key chain is used when the adapter's cloud URL is invalid or
                    // the registered service is the offline one; only in the other case is the
                    // cloud marked as online.
                    bool prepareToSecureStoreCall = ConfigurationAdapter.IsValidCloudURL ? false : true;
                    CalnoRix.Configuration.Communicaton.IConfigurationService cfgService = ServiceDirector.GetService<CalnoRix.Configuration.Communicaton.IConfigurationService>(CalnoRix.Configuration.RegisterNames.ConfigurationService);
                    if ((cfgService is CalnoRix.Configuration.Services.OfflineConfigurationService) || prepareToSecureStoreCall)
                    {
                        CalnoRix.Security.KeyChain.KeyChainHelper.UseInMemoryKeyChain = true;
                    }
                    else
                    {
                        CalnoRix.Security.KeyChain.KeyChainHelper.UseInMemoryKeyChain = false;
                        consoleEngine.IsCloudOffline = false;
                    }

                    // Both fallbacks require that no cached configuration was found; a maintenance
                    // console with a cache goes straight to InitCache. The local path joins
                    // ServiceEndpointLocation and the file name with a backslash.
                    if (initCacheFromLocalFileOnly && cachedConfiguration == null)
                    {
                        ConfigurationAdapter.LoadConfigurationFromLocalFile(ZalriVioInstanceDescriptor.ServiceEndpointLocation + @"\" + ConfigurationAdapter.PublicConfigurationFileName
                            ,consoleEngine.IsMaintenance);
                    } 
                    else if (initCacheFromCloudOnly && cachedConfiguration == null)
                    {
                        clientLogger.Debug("Loading configuration file from cloud.");
                        // The cloud path is plain concatenation, so ConfigurationFilesLocation
                        // must already end with a separator for the file name to be appended
                        // correctly.
                        ConfigurationCache cfgCache = ConfigurationAdapter.LoadConfigurationFile(CommonInstance.ConfigurationFilesLocation + ConfigurationAdapter.PublicConfigurationFileName
                            , Guid.Empty.ToString()); 
                        // A failed cloud load is only written to the console; no exception is
                        // raised and InitCache still runs.
                        if (cfgCache.ConigurationObject == null)
                        {
                            System.Console.WriteLine("*** Failed to load configuration file");
                        }
                        else
                        {
                            clientLogger.Debug("Configuration file was loaded from cloud directly.");
                        }
                    }
                    ConfigurationAdapter.InitCache();
                }

                // GetService, unlike TryGetService above, expects IWhoAmI to be registered; the
                // lookup is skipped entirely while offline.
                if (!consoleEngine.IsOffline)
                {
                    var whoAmI = CalnoRix.Services.ServiceDirector.GetService<IWhoAmI>();
                    whoAmI.GetWhoAmI();
                }
                // MainThreadToken.Instance is obtained on the application main thread, and the
                // delegate returns the started task; offline consoles that are not reconnecting
                // run the plain public update, all others run the after-loading update with the
                // current PublicConfiguration. The update may still be running when this method
                // returns.
                consoleEngine.UIManager.RunOnApplicationMainThread(new Func<object>(delegate
                {
                    CalnoRix.ZalriVio.Security.MainThreadToken mainThreadToken = CalnoRix.ZalriVio.Security.MainThreadToken.Instance;
                    if (IsOffline && !IsReconnecting)
                    {
                        return Task.Run(() => ConfigurationAdapter.UpdatePublicConfigurationAsync());                        
                    }
                    else
                    {
                        return Task.Run(() => ConfigurationAdapter.UpdatePublicConfigurationAfterLoadingAsync(IsOffline, PublicConfiguration));                        
                    }
                }));

                LocalNodeConfig = new LocalNodeConfig();
                // Removing the handler here limits the cache-not-found fallback to the cache
                // initialization above.
                ConfigurationAdapter.CachedConfigurationNotFound -= ConfigurationAdapter_CachedConfigurationNotFound;
                if (clientLogger.IsInfoEnabled)
                {
                    clientLogger.InfoFormat("Completed loading configuration for instance descriptors {0} & {1}.", CommonInstance, ZalriVioInstanceDescriptor);
                }

                // Commit and property-request handlers are attached only once loading has
                // succeeded; on the exception path they are never subscribed.
                ConfigurationAdapter.CommitingChanges += ConfigurationAdapter_CommittingChanges;
                ConfigurationAdapter.ConfigurationPropertyRequested += ConfigurationAdapter_ConfigurationPropertyRequested;
            }
            catch (Exception ex)
            {
                // Any failure in the steps above sets FailedToLoadConfiguration and is rethrown
                // with its original stack, so callers see the first error.
                clientLogger.Error("CalnoRix.ZalriVio.Client.ConfigurationManager", ex);
                FailedToLoadConfiguration = true;
                throw;
            }
        }

        /// <summary>
        /// Tries two fallbacks in order: a cache file named after the instance (for instance "Org1"
        /// gives CacheDirectory\Org1.xml) is copied to the adapter's cache path and TryAgain asks
        /// the adapter to retry; otherwise the Guid.Empty-named evaluation file is loaded and, if
        /// it yields an object, handed back as handled with lazy sync. If neither applies the event
        /// args are left unchanged.
        /// </summary>
        protected virtual void ConfigurationAdapter_CachedConfigurationNotFound(object sender, CreateInstanceEventArgs<PublicConfiguration> e)
        {
            string cachedFile = string.Format(@"{0}\{1}.xml", CacheDirectory, e.InstanceName);
            if (File.Exists(cachedFile))
            {
                libSecureStream.SecureStream.CopyFile(cachedFile, ConfigurationAdapter.GetCacheFilePath(e.InstanceName, CacheDirectory));
                e.TryAgain = true;
                return;
            }

            string publicConfigFile = string.Format(@"{0}\{1}.xml", CacheDirectory, Guid.Empty.ToString());
            clientLogger.Debug("Configuration cache was not found.");
            if (File.Exists(publicConfigFile))
            {
                clientLogger.Debug("Attempting to load evaluation configuration file.");
                ConfigurationCache localConfigCahce = ConfigurationAdapter.LoadConfigurationFile(publicConfigFile, Guid.Empty.ToString());
                if (localConfigCahce.ConigurationObject != null)
                {
                    clientLogger.Info("Configuration was loaded from evaluation cache.");
                    e.ConfigurationObject = localConfigCahce.ConigurationObject;
                    e.Handled = true;
                    e.SyncType = SyncType.LazyConfiguration;
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the RDP properties of every folder, computer and RDP connection into the static
        /// lookup keyed by item key. Existing entries are overwritten and entries for keys not in
        /// this tree stay, so a key present in both Folders and RDPConnections ends with the RDP
        /// connection's value because that loop runs last.
        /// </summary>
        public static void SyncTreeRDPProperties(cuFolderTreeConfiguration folderTree)
        {
            foreach (KeyValuePair<string, cuFolderTreeItem> folderPair in folderTree.Folders)
        		RDPPropertiesLookup.LookUp[folderPair.Key] = folderPair.Value.RDPProperties;

            foreach (KeyValuePair<string, cuComputerTreeItem> computer in folderTree.Computers)
                RDPPropertiesLookup.LookUp[computer.Key] = computer.Value.RDPProperties;

            foreach (KeyValuePair<string, cuRDPConnectionTreeItem> rdpConnection in folderTree.RDPConnections)
                RDPPropertiesLookup.LookUp[rdpConnection.Key] = rdpConnection.Value.RDPProperties;

        }

        /// <summary>
        /// Looks up the AWS root under its fixed key; when absent a new root is built and returned
        /// but not inserted into AwsFolders here, and the out flag tells the caller which case
        /// occurred.
        /// </summary>
        public Folders.cuAwsFolderTreeItem CreateAwsRoot(out bool awsRootFolderCreated)
        {
            awsRootFolderCreated = false;

            if (!CurrentPublicConfiguration.FolderTree.AwsFolders.TryGetValue("1F5A2FA5-9369-4211-9D75-5BBA047527EC", out var awsRootFolder))
            {
                awsRootFolder = cuFolderTreeConfiguration.CreateAwsRootFolder();
                awsRootFolderCreated = true;
            }
            return awsRootFolder;
        }

        /// <summary>
        /// Same pattern as CreateAwsRoot for the Linux DC tree: an existing root is returned with
        /// the flag false, otherwise a new, uninserted root with the flag true.
        /// </summary>
        public Folders.cuLinuxDCFolderTreeItem CreateLinuxDCFolder(out bool linuxDCRootFolderCreated)
        {
            linuxDCRootFolderCreated = false;

            if (!CurrentPublicConfiguration.FolderTree.LinuxDCFolders.TryGetValue("21a2b8cf-0b7f-4f21-b36c-57ad7b1cd5d0", out var linuxDCFolder))
            {
                linuxDCFolder = cuFolderTreeConfiguration.CreateRootLinuxDCFolder();
                linuxDCRootFolderCreated = true;
            }

            return linuxDCFolder;
        }

        /// <summary>
        /// Same pattern for the NetScaler tree, keyed by its own fixed identifier.
        /// </summary>
        public Folders.cuNetScalerFolderTreeItem CreateNetScalerRoot(out bool netScalerRootFolderCreated)
        {
            netScalerRootFolderCreated = false;

            if (!CurrentPublicConfiguration.FolderTree.NetScalerFolders.TryGetValue("178EF5B4-FA53-4104-BF88-CDD35E335F7F", out var netScalerRootFolder))
            {
                netScalerRootFolder = cuFolderTreeConfiguration.CreateNetScalerRootFolder();
                netScalerRootFolderCreated = true;
            }
            return netScalerRootFolder;
        }

        /// <summary>
        /// Same pattern for the HFolders tree; the created root is only returned.
        /// </summary>
        public cuHyperFolderTreeItem CreateHFolderRoot(out bool hFolderRootFolderCreated)
        {
            hFolderRootFolderCreated = false;

            if (!CurrentPublicConfiguration.FolderTree.HFolders.TryGetValue("B038F852-470F-46B3-9F70-A0B38AE892CD", out var hFolderRootFolder))
            {
                hFolderRootFolder = cuFolderTreeConfiguration.CreateRootHFolder();
                hFolderRootFolderCreated = true;
            }

            return hFolderRootFolder;
        }

        /// <summary>
        /// Runs the post-load steps in a fixed order: applicable converters, key-chain upload,
        /// version upgrades, storing the instructions config for the instruction factory, reporting
        /// a bad credentials store, proxy password decryption, and finally any actions queued by
        /// the upload.
        /// </summary>
        private void ApplyPrivateConfigurationConverters()
        {
            foreach (var configurationConverter in versionConverters)
            {
                if (configurationConverter.CanConvert(PrivateConfig))
                    configurationConverter.ConvertPrivateConfiguration();
            }

            var postConverterActions = new List<Action>();

            // UploadKeyChainChanges may add work to postConverterActions; that work is deferred to
            // the end of this method and started with a 5 second delay.
            UploadKeyChainChanges(PrivateConfig.CommonPrivateConfig.KeyChainConfig, postConverterActions);

            ApplyVersionUpgrades();

            var instructionFactory = InstructionFactory.CreateFactory();
            instructionFactory.StoreObject("config", PrivateConfig.oInstructionsConfig);

            // A missing or failing loader lookup is swallowed, so the bad credentials store error
            // is reported only when an IZalriVioConfigurationLoader is registered.
            if (IsKeyChainContainBadDecryptedPass)
            {
                IZalriVioConfigurationLoader loader = null;
                try
                {
                    loader = CalnoRix.Services.ServiceDirector.GetService<IZalriVioConfigurationLoader>();
                }
                catch { }

                if (null != loader)
                {
                    loader.SetError(eConfigurationLoadError.BadCredentialsStore, new Exception("Bad credentials store"));
                }
            }
            // Replaces the stored proxy password with the value returned by GetPassword; an empty
            // or null password is left as it is.
            DecryptProxyPassword();
            if (postConverterActions.Count() > 0)
                RunActionsWithTimeout(postConverterActions, TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Returns immediately; on a thread-pool task it waits the given delay (5 seconds gives
        /// 5000 ms) and then invokes the actions in list order. An exception from one action skips
        /// the rest and stays inside the task, which the caller does not observe.
        /// </summary>
        private void RunActionsWithTimeout(List<Action> actions, TimeSpan delay)
        {
            var runTask = Task.Run(async () =>
            {
                await Task.Delay((int)delay.TotalMilliseconds);
                actions.ForEach(action =>
                {
                    action.Invoke();
                });
            });
        }

        private void DecryptProxyPassword()
        {
            if (!string.IsNullOrEmpty(PrivateConfig.ProxySettings.sPassword))
            {
                PrivateConfig.ProxySettings.sPassword = PrivateConfig.ProxySettings.GetPassword();
            }            
        }

        /// <summary>
        /// Every schema table that has a SeverityLevel field gets an enum-based filter editor over
        /// eSeverityLevel; tables without the field are skipped.
        /// </summary>
        private void ApplySeverityLevelFilterEditor()
        {
            var tableNames = ZalriVioSchemaFactory.Schema.TableNames;

            ZalriVioFieldDescriptor field = null;

            foreach (var tableName in tableNames)
            {
                field = ZalriVioSchemaFactory.Schema.GetField(tableName, "SeverityLevel");
                if (field != null)
                {
                    field.Settings["FilterEditorInfo"] = new FilterEditorEnumInfo(typeof(eSeverityLevel), false);
                }
            }
        }

        #region Config Private Methods

        /// <summary>
        /// Ignores status changes from any sender other than the current common descriptor, and
        /// does nothing when that descriptor already uses the best service; only otherwise is the
        /// search for the preferred service started.
        /// </summary>
        private void OnConfigurationServiceStatusChanged(object sender, EventArgs eventArgs)
        {
            if (sender != (object)commonConfigDescriptor)
                return;

            if (commonConfigDescriptor.IsBestConsfigurationService)
                return;

            StartSearchingPrefferedConfigurationService();
        }

        /// <summary>
        /// The descriptor is set first so the optional self-configuration delegate can rely on it;
        /// a null delegate just sets the descriptor, and any delegate failure is logged and
        /// rethrown.
        /// </summary>
        public async Task LoadPublicConfiguration(ZalriVioInstanceDescriptor instanceDescriptor, Func<Task> performSelfConfiguration)
        {
            SetInstanceDescriptor(instanceDescriptor);

            try
            {
                if (performSelfConfiguration != null)
                {
                    await performSelfConfiguration();
                }
            }
            catch (Exception ex)
            {
                clientLogger.Error("CalnoRix.ZalriVio.Client.ConfigurationManager", ex);
                throw;
            }
        }

        /// <summary>
        /// Blocks until the job ends and then rethrows the exception the job stored, if any.
        /// </summary>
        private static void WaitForJobAndThrow(CalnoRix.Threading.Job job)
        {
            job.WaitForCompletion();
            job.ThrowExceptionIfNeeds();
        }

        /// <summary>
        /// Tries the provider definitions in order and keeps the first that connects. For example,
        /// with providers A (best) and B: A fails, so its error is recorded; B connects and is
        /// applied. If none connects, an offline service is applied with a null provider. Offline
        /// descriptors apply nothing.
        /// </summary>
        private void CreateConfigurationProvider()
        {
            ZalriVioInstanceDescriptor instanceDescriptor = zalriVioInstanceDescriptor;
            CalnoRix.Configuration.Communicaton.IConfigurationService configService = null;
            CalnoRix.Configuration.Services.ServiceProviderDescriptor preferedServiceProvider = null;
            string lastErrorString = string.Empty;
            if (!instanceDescriptor.OfflineMode)
            {
                clientLogger.Debug("Creating configuration provider.");

                string method;
                DateTime searchStarted;
                DateTime serviceTypeLookupStarted;
                foreach (var serviceProvider in instanceDescriptor.GetServicesDefinitions())
                {
                    if (TryConnectToService(serviceProvider, out configService, out lastErrorString, out method, out searchStarted, out serviceTypeLookupStarted))
                    {
                        preferedServiceProvider = serviceProvider;
                        break;
                    }
                    else
                    {
                        if (instanceDescriptor.IsBestProvider(serviceProvider))
                        {
                            RecordPreferredServerError(lastErrorString, method, searchStarted, serviceTypeLookupStarted, -1, serviceProvider);
                        }
                    }
                }

                if (configService == null)
                {
                    configService = new CalnoRix.Configuration.Services.OfflineConfigurationService();
                }

                instanceDescriptor.ApplyServiceProvider(preferedServiceProvider, configService);
            }
            else
            {
                clientLogger.Debug("Loading Offline configuration mode.");
            }
        }

        private void ActivateCoreConfigurationClients(ZalriVioInstanceDescriptor instanceDescriptor)
        {
            clientLogger.Debug("Activating core configuration clients ...");
            // Both core clients use the same client factory from the descriptor; only the write
            // client also receives the audit logger factory. A null descriptor activates them with
            // null factories.
            WriteCoreConfigurationClient.Activate(instanceDescriptor?.ConfigurationServiceClientFactory, ServiceDirector.GetService<ICoreAuditLoggerFactory>());
            ReadCoreConfigurationClient.Activate(instanceDescriptor?.ConfigurationServiceClientFactory);
        }

        private void ActivateCoreCommonConfigurationClient(ZalriVioInstanceDescriptor instanceDescriptor)
        {
            clientLogger.Debug("Activating core common configuration clients ...");
            ReadCoreCommonConfigurationClient.Activate(instanceDescriptor?.CommonConfigurationServiceClientFactory);
        }

        private void RecordPreferredServerError(string errorMessage,
                                                string failedMethod,
                                                DateTime invocationTime,
                                                DateTime failureTime,
                                                int envelopSize,
                                                CalnoRix.Configuration.Services.ServiceProviderDescriptor serviceProvider)
        {
            // Report error only one time (stop after first)
            if (isPublicConfigurationLoaded)
                return;

            // Semicolons in the message become commas, so "a;b" is stored as "a,b"; the counter
            // and error info are written only before the guard flag is set at the end of this
            // method.
            PrefferedServerAccessError = errorMessage?.Replace(';', ',');
            PrefferedServerAccessErrorCount++;

            ConfigErrorInfo = new UserManagement.DataContracts.ConfigurationErrorInfo
            {
                FailedMethod = failedMethod,
                InvocationTime = invocationTime,
                FailureTime = failureTime,
                EnvelopSize = envelopSize,
                ConfigurationService = serviceProvider != null ? serviceProvider.ConfigurationServerName : string.Empty
            };

            isPublicConfigurationLoaded = true;
        }


        // Connectivity checks are traced at log4net's Verbose level on the client logger.
        private static void Verbose(string str)
        {
            // The message is logged only when the Verbose level is enabled for the client logger.
            clientLogger.Logger.Log(null, log4net.Core.Level.Verbose, str, null);
        }

        /// <summary>
        /// All out values are assigned first so every return path has them; both times start at
        /// UtcNow and CheckConnection may overwrite them through ref. A null provider or a null
        /// instance descriptor yields false without sending a message.
        /// </summary>
        private bool TryConnectToService(CalnoRix.Configuration.Services.ServiceProviderDescriptor serviceProvider, out CalnoRix.Configuration.Communicaton.IConfigurationService service, out string errorMessage, out string failedMethod, out DateTime invocationTime, out DateTime failureTime)
        {
            service = null;
            errorMessage = string.Empty;
            failedMethod = null;
            invocationTime = DateTime.UtcNow;
            failureTime = DateTime.UtcNow;

            if (serviceProvider == null)
                return false;

            Verbose(string.Format(
                "Checking connectivity to {0} at {1}",
                serviceProvider.ConfigurationTypeString,
                serviceProvider.ConfigurationServerName));
            service = serviceProvider.CreateService();

            ZalriVioInstanceDescriptor instanceDescriptor = zalriVioInstanceDescriptor;
            if (instanceDescriptor == null)
                return false;

            Verbose("Sending service a message");
            if (ConfigurationAdapter.CheckConnection(service, instanceDescriptor.DBName, instanceDescriptor.Name,
                ref errorMessage, ref failedMethod, ref invocationTime, ref failureTime))
            {
                Verbose("Service is available.");
                return true;
            }
            // On a failed check the created service is disposed when it is IDisposable, disposal
            // errors are swallowed, and the out service is set to null before returning false.
            try
            {
                if (service is IDisposable)
                {
                    ((IDisposable)service).Dispose();
                }
            }
            catch (Exception) { }
            service = null;
            Verbose("The service is unavailable.");
            return false;
        }

        /// <summary>
        /// Repeats until IsLoggedIn becomes true, and each pass blocks the application main thread
        /// for 250 ms through RunOnApplicationMainThread.
        /// </summary>
        private async Task StartBackgroundWork()
        {
            while (consoleEngine.IsLoggedIn == false)
            {
                CalnoRix.Services.ServiceDirector.GetService<IUIManager>().RunOnApplicationMainThread(new System.Func<object>(delegate
                {
                    Thread.Sleep(250);
                    return null;
                }));
            }
        }

        private void ScheduleDailyMaintenance()
        {
            DateTime currentDate = DateTime.UtcNow;
            // The first run is at the next UTC midnight: at 22:30 UTC ts is 1 h 30 min, after
            // which the timer repeats every 24 hours.
            TimeSpan ts = currentDate.Date.AddDays(1) - currentDate;
            new Timer(RunDailyMaintenance, null, ts, TimeSpan.FromDays(1));
        }

        private void RunDailyMaintenance(object state)
        {
            // Runs on a timer thread and saves a backup of the private configuration.
            PrivateConfig.SaveBackup();
        }

        private void RegisterSiteMap()
        {
            // The site map is built from the cluster sites component and registered as the
            // ISiteMap service.
            SiteMap siteMap = new SiteMap(consoleEngine.ClusterSitesComponent.ClusterSites);

            ServiceDirector.SetService<ISiteMap>(siteMap);
        }

        /// <summary>
        /// If custom security settings are already on, only HasCustomSecurityPolicy is set.
        /// Otherwise, when the user has permission for at least one folder or computer, the
        /// descriptor is marked secure and the setting is submitted, blocking on the result; with
        /// no such items nothing changes.
        /// </summary>
        private void EnsureCustomSecurityPolicy()
        {
            var componentSet = consoleEngine;
            var securitySettingsComponent   = componentSet.OrganizationSettingsComponent;
            
            if(securitySettingsComponent.OrganizationSettings.SecuritySettings.IsCustomSecuritySettings)
            {
                HasCustomSecurityPolicy = true;
                return;
            }

            if (HasAnyTreeItems())
            {
                zalriVioInstanceDescriptor.IsSecureConfiguration = true;
                var settingsUpdate = securitySettingsComponent.InitializeUpdate();
                settingsUpdate.UpdateIsCustomSecuritySettings(true);

                securitySettingsComponent.SubmitChanges(settingsUpdate, true, null).GetAwaiter().GetResult();
            }
        }

        private bool HasAnyTreeItems()
        {
            var updates = consoleEngine.TreeItemUpdateDispatcher.InitializeUpdate();
            // Folders and computers from a fresh update are checked as cuTreeItem; Any stops at
            // the first permitted item and returns false for an empty tree.
            return updates.Folders.Concat<cuTreeItem>(updates.Computers).Any(HasPermissionForItem);
        }

        /// <summary>
        /// Polls at most 100 times at 50 ms, about 5000 ms in all, and stops early on XenApp6 or
        /// once the principal has a user-management user; it returns after the loop in every case
        /// and a timeout is not reported.
        /// </summary>
        private async Task RefreshColumnLimitsAsync()
        {
            const int retries = 100;
            const int interval = 50;
            for (var i = 0; i < retries; i++)
            {
                if (consoleEngine.IsXenApp6)
                {
                    break;
                }

                if ((consoleEngine.Principal != null) && (consoleEngine.Principal.UserManagementUser != null))
                {
                    break;
                }

                await Task.Delay(interval);
            }
        }

        /// <summary>
        /// Only compares: each configured item whose key has a default entry is logged at debug
        /// when its limit differs; items without a default are skipped and nothing is changed.
        /// </summary>
        private void CheckColumnsLimits()
        {
            var columnsLimitComponent = ServiceDirector.GetService<IColumnsLimitConfigurationComponent>();

            foreach (ColumnsLimitConfigurationItemModel item in columnsLimitComponent.Objects)
            {
                ColumnLimitConfigElement clce;
                if (CalnoRix.ZalriVio.Client.Config.ColumnsLimitConfiguration.Default.Columns.TryGetValue(item.GetKey(), out clce))
                {
                    if (item.Limit != clce.Limit)
                        clientLogger.DebugFormat("CheckColumnsLimits - Column {0} for Table {1} is set to {2} Limit",item.ColumnName,item.TableName, item.Limit);                        
                }
            }
        }

        private void SetAutoConnectOrganizationId()
        {
            // The auto-connect organization id is taken from the instance descriptor Name.
            string orgID = zalriVioInstanceDescriptor.Name;
            PrivateConfig.AutoConnectLookup.OrganizationId = orgID;
        }

        private void LoadControllersLists()
        {
            try
            {
                // Monitor consoles skip controllers lists entirely.
                if (consoleEngine.IsMonitor)
                    return;
                clientLogger.Debug("Loading controllers lists");
                ControllersInstancesList controllersInstancesList;
                // When no list is stored for this organization, the default list is stamped with
                // the organization id and added to the private configuration before the UI loads
                // it.
                if( TryGetControllersInstancesList(out controllersInstancesList) == false)
                {
                    controllersInstancesList = ControllersInstancesList.Default;

                    controllersInstancesList.OrgId = zalriVioInstanceDescriptor.Name;

                    PrivateConfig.OrganizationsControllersLists.AddOrganizationLists(controllersInstancesList);
                }

                consoleEngine.UIManager.ControllersUiManager.LoadConfiguration(controllersInstancesList);                
                clientLogger.Debug("Controllers lists were loaded");
            }
            catch (Exception ex)
            {
                // Failures are written to the trace with the exception description and not
                // rethrown, so configuration loading goes on without controllers lists.
                sxTrace.WriteEvent(
                    System.Diagnostics.TraceEventType.Error,
                        String.Format (
                            "Unexpected error occurred during set controllers lists.{0}{1}",
                                Environment.NewLine,
                                sxEventLog.GetExceptionDescription(ex, true)));
            }
        }

        public bool TryGetControllersInstancesList(out ControllersInstancesList ret)
        {
            // A null collection is replaced with the default and reported as not found without
            // searching it; later calls search the stored collection by the instance descriptor
            // Name.
            if (PrivateConfig.OrganizationsControllersLists == null)
            {
                PrivateConfig.OrganizationsControllersLists = OrganizationsControllersLists.Default;
                ret = null;
                return false;
            }

            return PrivateConfig.OrganizationsControllersLists.TryGetControllersInstancesList(zalriVioInstanceDescriptor.Name, out ret);
        }

        private async Task LoadSetupStateAsync()
        {
            if (ZalriVioSettings.IsReadyToConnectController)
            {
                // Connects only when the settings say a controller is ready; the connection runs
                // on a thread-pool task and is awaited.
                await Task.Run(() => consoleEngine.UIManager.ConnectionManager.Connect(true, null, consoleEngine.ConnectionProgressReporter, false));
            }
        }

        private async Task LoadTrackingStateAsync()
        {
            string introURI = zalriVioInstanceDescriptor.IntroVideoUri;
            if ((string.IsNullOrEmpty(introURI) == false) &&
                (introURI.Trim().Length > 0))
            {
                // The lowercased URI makes the suffix checks case-insensitive; a URI not ending in
                // webm, wmv or mp4, such as one ending in .html, is replaced by rel.wmv under the
                // app directory's IntroVideos/encoded path.
                string mp4fileName = introURI.ToLower();
                if ((mp4fileName.EndsWith("webm") == false) &&
                    (mp4fileName.EndsWith("wmv") == false) &&
                    (mp4fileName.EndsWith("mp4") == false))
                {
                    mp4fileName = "rel.wmv";

                    introURI = string.Format("{0}/IntroVideos/encoded/{1}",
                        ZalriVioSettings.AppDirectoryUrl,
                        mp4fileName);
                }

                // Explorer and explorer-console sessions leave the local files untouched.
                if ((consoleEngine.IsExplorer == false) &&
                    (consoleEngine.IsExplorerConsole == false))
                {
                    string localBasePath = zalriVioInstanceDescriptor.ServiceEndpointLocation + @"\CalnoRixFiles\";
                    // Built from the configured URI, not the replaced one; every other subfolder
                    // of CalnoRixFiles is deleted below, keeping only this one.
                    string introVideoPath = paParser.MakeValidFileName(Path.GetDirectoryName(zalriVioInstanceDescriptor.IntroVideoUri.ToLower()));
                    string introFullVideoPath = localBasePath + introVideoPath;

                    // The intro folder itself is removed first, so whenever it existed the file
                    // check below finds nothing and the video is downloaded again.
                    if (Directory.Exists(introFullVideoPath))
                    {
                        try
                        {
                            Directory.Delete(introFullVideoPath, true);
                        }
                        catch (Exception ex)
                        { System.Console.WriteLine(ex.ToString()); }
                    }


                    try
                    {
                        if (Directory.Exists(localBasePath))
                        {
                            DirectoryInfo dirInfo = new DirectoryInfo(localBasePath);

                            foreach (DirectoryInfo subDir in dirInfo.GetDirectories())
                            {
                                // The name comparison is case-sensitive while introVideoPath is
                                // lowercased, so a subfolder whose name has uppercase letters does
                                // not match and is deleted; deletion failures for a single folder
                                // are ignored.
                                if (string.Compare(subDir.Name, introVideoPath, false) != 0)
                                {
                                    try
                                    {
                                        subDir.Delete(true);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            // The expected file is the lowercased, possibly replaced, file name
                            // inside the intro folder; nothing is downloaded when CalnoRixFiles
                            // does not exist at all.
                            introFullVideoPath = localBasePath + introVideoPath + @"\" + Path.GetFileName(mp4fileName);
                            if (File.Exists(introFullVideoPath) == false)
                            {
                                System.Console.WriteLine("Downloading intro video from {0}...", introURI);
                                // The files service is disposed once the download finishes; a
                                // failure here, like one while listing folders, is logged with the
                                // base path and not rethrown.
                                using (var srv = new CalnoRixFilesServices(zalriVioInstanceDescriptor, CreateFilesServiceSettings(this)))
                                {
                                    await srv.DownloadIntroVideoAsync(introURI);
                                    System.Console.WriteLine("Intro video downloaded");
                                }
                            }
                        }
                    }
                    catch(Exception ex) 
                    {
                        clientLogger.ErrorFormat("Failed to delete files and folders in {0} due to exception: {1}", localBasePath, ex.ToString());
                    }
                }
            }
        }

        #endregion
    }
}
