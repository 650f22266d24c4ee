/*
 * Installs the monitor client service on chosen machines and then registers the installed monitors
 * in the monitor configuration. Install builds one MonitorInstaller per machine, and each starts
 * its own background task and returns a live MonitorInstallationStatus right away. On success,
 * each task pushes a settings bundle (key chain items, AD identities, proxy, advanced options,
 * certificate issuer) to the new client. Status text is posted back to the thread that built the
 * installer. AddMonitorsToConfiguration is called later with the finished statuses; it saves the
 * client models and then reports completion to each monitor in the background.
 */
using System;
using ImageResources = paConsole.UI.Properties.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using log4net;
using Microsoft.Win32;
using CalnoRix;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.Query;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.Services;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Services;

// ReSharper disable PossibleMultipleEnumeration

namespace paConsole.UI.ElvaVelMonitor
{
    

    public class MonitorServiceController : IMonitorServiceController
    {
        /// <summary>
        /// Read when building cached settings and the install report, for the user id and the
        /// private-cloud check.
        /// </summary>
        private ZalriVioSession _session;
        private readonly IMonitorSharedConfigSynchronizer _monitorSharedConfigSynchronizer;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly BelmeZoManager _uiController;
        private readonly Guid              _organizationId;
        private readonly string            _organizationName;
        private readonly ISystem           _system;
        private static readonly log4net.ILog P = LogManager.GetLogger("BelmeZoInstaller");
        /// <summary>
        /// Resolved once in the constructor. It is stamped into every setup item, client model and
        /// the shared monitor metadata.
        /// </summary>
        private bool                       _isMspMode;
        private static readonly log4net.ILog MspLogger = LogManager.GetLogger("mspLogger");

        /// <summary>
        /// Needs a current session with an organization context, because the organization id and
        /// name are read from it here. When no UI manager is passed in, the system's IUIManager
        /// supplies one. The `as` cast leaves _uiController null if that manager is not a
        /// BelmeZoManager.
        /// </summary>
        public MonitorServiceController(ISystem system, IMonitorUIManager uImonitorManager = null)
        {
            _system = system;
            _monitorSharedConfigSynchronizer = ServiceDirector.GetService<IMonitorSharedConfigSynchronizer>();
            _monitorClientsComponent = ServiceDirector.GetService<IMonitorClientsComponent>();
            var sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();

            if (uImonitorManager == null)
            {
                uImonitorManager = system.GetProvider<IUIManager>().MonitorUIManager;
            }

            _uiController = uImonitorManager as BelmeZoManager;
            _session = sessionProvider.CurrentSession;
            _organizationId = _session.OrganizationContext.Organization.OrganizationId;
            _organizationName = _session.OrganizationContext.Organization.OrganizationName;

            // MSP mode is copied into the shared ServiceMonitorInfo so other readers of the
            // monitor metadata see the same value. If there is no metadata provider, the copy is
            // simply skipped.
            _isMspMode = ResolveIsMspMode();

            var monitorServiceInfo = ServiceMonitorInfo.Provider.GetMetadata();
            var monitorMetadataProvider = ServiceDirector.GetService<ISystem>()?.GetProvider<IMonitorMetadataProvider>();
            monitorServiceInfo.IsMspMode = _isMspMode;
            monitorMetadataProvider?.SetServiceMonitorInfo(monitorServiceInfo);

            MspLogger.Debug($"MonitorServiceController() _isMspMode={_isMspMode}");
        }

        /// <summary>
        /// Drives the installation of one machine. It owns that machine's setup item, installer and
        /// status, plus the settings bundle to cache on the client after setup.
        /// </summary>
        private class MonitorInstaller
        {
            public BelmeZoSetupItem SetupItem { get; private set; }
            public BelmeZoInstaller Installer { get; private set; }
            public MonitorInstallationStatus Status { get; private set; }

            readonly System.Threading.SynchronizationContext _synchronizationContext;
            private readonly IBelmeZoService _monitorService;
            private readonly MonitorCachedSettings _monitorCachedSettings;

            public MonitorInstaller(BelmeZoSetupItem setupItem, 
                                    MonitorInstallParams installParams, 
                                    BelmeZoInstaller installer,
                                    MonitorCachedSettings monitorCachedSettings,
                                    IBelmeZoService monitorService)
            {
                SetupItem = setupItem;
                // Rewrites the machine address for an alternate DNS name. For example, FQDN
                // "pc1.corp.local" with domain "corp.local" and alternate "corp.example" becomes
                // "pc1.corp.example". Replace changes every occurrence of the domain text in the
                // FQDN.
                if (!string.IsNullOrEmpty(installParams.AlternateDnsName))
                {
                    setupItem.FQDN = setupItem.FQDN.Replace(setupItem.DomainDnsName, installParams.AlternateDnsName);
                }

                Installer = installer;
                // Built after the FQDN rewrite, so the status shows the rewritten DNS name.
                Status = new MonitorInstallationStatus {
                        MachineIcon = ImageResources.Computer16,
                        CompName = setupItem.ComputerName,
                        DnsName = setupItem.FQDN,
                        InstallParam = installParams,
                        SetupItem = setupItem,
                        DomainDnsName = setupItem.DomainDnsName
                    };
                setupItem.CheckPing = false;
                setupItem.Ping = eTestState.Skip;
                // Captures the constructing thread's context, so instances must be created on the
                // thread that owns the status display. Status updates from the background task are
                // posted there.
                _synchronizationContext = System.Threading.SynchronizationContext.Current;
                SetupItem.DescriptionChanged += SetupItemOnDescriptionChanged;
                this._monitorService = monitorService;
                this._monitorCachedSettings = monitorCachedSettings;
            }

            /// <summary>
            /// Turns installer progress text into status lines. A case-insensitive "Success"
            /// becomes "Successfully installed", and a failed test gets an "ERROR: " prefix. So
            /// "success" with testFailed set yields "ERROR: Successfully installed".
            /// </summary>
            void SetupItemOnDescriptionChanged(object sender, DescriptionChangedEventArgs eventArgs)
            {
                var description = eventArgs.Description;
                if (string.Compare(eventArgs.Description, "Success", true) == 0)
                {
                    description = "Successfully installed";
                }

                if (eventArgs.testFailed)
                {
                    description = "ERROR: " + description;
                }

                StatusAppend(description);
            }

            /// <summary>
            /// Post is asynchronous, so lines are queued on the captured context and the background
            /// task does not wait for them.
            /// </summary>
            void StatusAppend(string message)
            {
                _synchronizationContext.Post(_ => Status.AppendResultDescription(message), null);
            }

            /// <summary>
            /// Returns the status at once while the work runs in Status.InstallTask. Callers watch
            /// IsCompleted and IsCompletedSuccessfully rather than the return value.
            /// </summary>
            public MonitorInstallationStatus InstallMonitor(CancellationToken cancel)
            {
                // Cancelling the token aborts the running setup item. The registration is disposed
                // in finally, so a later cancel no longer reaches this item.
                var cancellationRegistration = cancel.Register(() => SetupItem.Abort());

                Status.InstallTask = Task.Run(() => 
                {
                    try {
                        if (cancel.IsCancellationRequested) return;
                        StatusAppend("Checking prerequisites...");
                        // Setup and caching only happen when the prerequisite check passes.
                        // Otherwise the task just reaches finally and marks the status completed.
                        if (Installer.XP(SetupItem))
                        {
                            StatusAppend("Installing...");
                            Status.IsPassedPrerequisites = true;
                            if (SetupItem != null)
                            {
                                // Carries the approved certificate issuer from the cached
                                // settings. It is null unless TestApproveCertificate set it for a
                                // private cloud.
                                SetupItem.CertificateIssuer = _monitorCachedSettings?.ApproveCertificate?.Issuer;
                            }

                            Installer.RunSetupAsync(SetupItem);
                            if (SetupItem.Success == eTestState.Success)
                            {
                                // cache monitor settings/configuration to monitor client service
                                StatusAppend("Applying monitor settings");
                                bool isSettingsCachedSuccessfully;
                                // WCF clients take the retrying path, which waits for the freshly
                                // installed client to come up. Any other service gets a single
                                // cache attempt.
                                if (_monitorService is WcfDorveTiaClientManager wcfMonitorClientManager)
                                    isSettingsCachedSuccessfully = IsSettingsCachedSuccessfully(wcfMonitorClientManager);
                                else
                                    isSettingsCachedSuccessfully = _monitorService.CacheMonitorSettings(_monitorCachedSettings);

                                Status.IsCompletedSuccessfully = isSettingsCachedSuccessfully;

                                // Marking the item Failed routes it into the next block.
                                if (!isSettingsCachedSuccessfully)
                                {
                                    SetupItem.Description = "Failed to apply Monitor settings";
                                    SetupItem.Success     = eTestState.Failed;
                                }
                            }

                            // A failed setup or failed caching is not rolled back. The settings
                            // are cached once more, and the item and status are reported as
                            // successful with an error note.
                            if (SetupItem.Success == eTestState.Failed)
                            {
                                _monitorService.CacheMonitorSettings(_monitorCachedSettings);
                                StatusAppend("Installation finished but with Errors.Please check log file!");
                                SetupItem.Success = eTestState.Success;
                                SetupItem.Description = "Success but with errors.Please check log file!";
                                Status.IsCompletedSuccessfully = true;
                            }
                            else if (SetupItem.Success == eTestState.CredentialsFailure)
                            {
                                throw new Exception(SetupItem.Description);
                            }
                            else
                            {
                                StatusAppend("Installation finished.");
                            }
                        }
                    } 
                    catch (Exception ex)
                    {
                        Status.IsCompletedSuccessfully = false;
                        P.Error($"Error installing monitor {ex.Message}{Environment.NewLine}{ex.StackTrace}");
                        Uninstall(ex.Message);
                    } finally {
                        // Runs on every path that entered the task, so IsCompleted becomes true
                        // after success, failure or an early cancellation return.
                        Status.IsCompleted = true;
                        cancellationRegistration.Dispose();
                    }
                }, cancel);
                
                return Status;
            }

            // check if cached request was completed successfully
            private bool IsSettingsCachedSuccessfully(WcfDorveTiaClientManager J)
            {
                MethodResponseOptions isSettingsCachedSuccessfully = J.CacheMonitorSettingsWithResponse(_monitorCachedSettings);
                switch (isSettingsCachedSuccessfully)
                {
                    case MethodResponseOptions.Successful: return true;
                    case MethodResponseOptions.FailedDueToLackOfClient:

                        var maxAttemptsUntilClientIsReady = GetMaxAttemptsUntilClientIsReady();
                        P.Debug($"function=IsSettingsCachedSuccessfully maxAttemptsUntilClientIsReady={maxAttemptsUntilClientIsReady}");

                        for (int numOfAttempt = 0; numOfAttempt < maxAttemptsUntilClientIsReady; numOfAttempt++)
                        {
                            Thread.Sleep(500);
                            isSettingsCachedSuccessfully = J.CacheMonitorSettingsWithResponse(_monitorCachedSettings);
                            // Stops at the first answer other than "no client". The logged attempt
                            // number counts from zero.
                            if (isSettingsCachedSuccessfully != MethodResponseOptions.FailedDueToLackOfClient)
                            {
                                P.Debug($"function=IsSettingsCachedSuccessfully. In #attempt={numOfAttempt} client is ready and isSettingsCachedSuccessfully={isSettingsCachedSuccessfully.ToString()}");
                                break;
                            }
                        }

                        // If the client never appeared within the limit, the last response is
                        // still FailedDueToLackOfClient and the result is false.
                        return isSettingsCachedSuccessfully == MethodResponseOptions.Successful;

                    case MethodResponseOptions.FailedDueToUnKnownReason: return false;
                    default: throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Removes only the service after a failed setup. Errors here are logged and reported
            /// in the status rather than thrown, so they do not escape the task's catch block.
            /// </summary>
            void Uninstall(string description)
            {
                StatusAppend($"Setup failed, uninstalling...");
                try
                {
                    Installer.UninstallMonitor(cleanServiceOnly: true);
                    StatusAppend($"Setup failed, uninstall completed. failure reason: {description}");
                }
                catch (Exception exception)
                {
                    P.Error($"Error uninstalling monitor {exception.Message}{Environment.NewLine}{exception.StackTrace}");
                    StatusAppend($"Monitor uninstall failed.");
                }
            }

            /// <summary>
            /// Reads the retry limit from a value under HKLM. If the key or value is missing, the
            /// limit is 30. A value that is not a boxed int fails the cast and also falls back to
            /// 30 through the catch.
            /// </summary>
            private int GetMaxAttemptsUntilClientIsReady()
            {
                int numOfAttempts;
                try
                {
                    using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CalnoRix\\ZalriVio\\Console", false))
                    {
                        var regAttempts = key?.GetValue("MaxAttemptsUntilClientIsReady");
                        if (regAttempts != null)
                        {
                            numOfAttempts = (int)regAttempts;
                        }
                        else
                        {
                            numOfAttempts = 30;
                        }
                    }
                }
                catch
                {
                    numOfAttempts = 30;
                }

                return numOfAttempts;
            }
        }

        #region Implementation of IMonitorServiceController

        /// <summary>
        /// Add analytics registered monitor to monitor configuration.
        /// </summary>
        public async Task AddMonitorsToConfiguration(IEnumerable<MonitorInstallationStatus> monitorsToAdd)
        {
            _system.GetProvider<IPublicConfiguration>();
            MspLogger.Debug($"AddMonitorsToConfiguration() _isMspMode={_isMspMode}");

            // ToArray projects once, so the same models are both saved and reported, and the input
            // sequence is enumerated a single time. Organization, MSP mode and the two false flags
            // come from this controller, not from the status.
            var addAnalyticsMonitors = monitorsToAdd
                                    .Select(m => new MonitorClientModel(m.DnsName, m.SetupItem.DomainDnsName, m.SetupItem.PublicDnsName, 
                                                                         m.SetupItem.NetBios, m.SetupItem.Port, m.SetupItem.ClientId.ToString(), 
                                                                         _organizationId.ToString(), _organizationName, 
                                                                         m.InstallParam.SiteId, m.InstallParam.Capacity, m.InstallParam.Template, 
                                                                         _isMspMode,
                                                                         false, // readonly one
                                                                         false // DaaS - should be always false!
                                                                        )).ToArray(); 

            // The clients are saved before the report starts, so completion is only reported for
            // monitors already in the configuration.
            await _monitorClientsComponent.AddMonitorClient(addAnalyticsMonitors, false, false);
            Task.Run(() => { // non-blocking send
                SendInstallReport(addAnalyticsMonitors);
            });
        }

        // notify backend that installation has completed
        void SendInstallReport(MonitorClientModel[] addAnalyticsMonitors)
        {
            try
            {
                CompateInstallRequest compateInstallRequest = new CompateInstallRequest() { InstallingUser = _session?.AccountContext?.Account?.UserId.ToString() };
                Parallel.ForEach(addAnalyticsMonitors, analyticsMonitor =>
                {
                    try
                    {
                        var dorveTiaClientManager = new WcfDorveTiaClientManager(analyticsMonitor, (MonitorCachedSettings)null);
                        dorveTiaClientManager.FinalizeInstallation(compateInstallRequest);
                    }
                    catch (Exception ex)
                    {
                        P.Error($"ERROR: Completing Installation Failed: {ex.Message}{Environment.NewLine}{ex.StackTrace}");
                    }
                });
            } catch (Exception ex)
            {
                P.Error($"ERROR: Completing Installation Failed: {ex.Message}{Environment.NewLine}{ex.StackTrace}");
            }
        }

        /// <summary>
        /// Fills in defaults on the caller's params object before any installer is built, so every
        /// machine and the caller see the same values. An empty template becomes "monitoring" for
        /// tenant domains and "all" otherwise. Capacity 0 becomes 4000. An empty site id gets a
        /// fixed default identifier.
        /// </summary>
        public IEnumerable<MonitorInstallationStatus> Install(IEnumerable<ResultMachineInfo> computers, MonitorInstallParams installParams, CancellationToken cancel)
        {
            if (String.IsNullOrEmpty(installParams.Template))
            {
                installParams.Template = (installParams.IsTenantDomain) ? "monitoring" : "all";
            }

            if (installParams.Capacity == 0)
            {
                installParams.Capacity = 4000;
            }

            if (String.IsNullOrEmpty(installParams.SiteId))
            {
                installParams.SiteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";
            }


            // ToList forces the whole chain to run now. Each setup item, installer and background
            // install starts here, not when the caller enumerates the result.
            var monitorSetupItems = computers.Select(info => new BelmeZoSetupItem(info, installParams.Port, 
                                                                                            _organizationId, 
                                                                                            true, 
                                                                                            installParams.IsTenantDomain, 
                                                                                            _isMspMode)
                            ).Select(item => CreateMonitorInstaller(installParams, item)
                            ).Select(monitorInstaller => monitorInstaller.InstallMonitor(cancel)
                            ).ToList();

            return monitorSetupItems;
        }

        /// <summary>
        /// One WCF client per machine is shared by the setup installer and the settings-caching
        /// step. A fresh settings bundle is built for each machine.
        /// </summary>
        private MonitorInstaller CreateMonitorInstaller(MonitorInstallParams installParams, BelmeZoSetupItem item)
        {
            var monitorService = new WcfDorveTiaClientManager(item.NetBios, item.FQDN, item.DomainDnsName, item.Port, item.ClientId.ToString(), _organizationName, _organizationId);
            var installer = new BelmeZoInstaller(item, monitorService, _uiController);
            MonitorCachedSettings monitorCachedSettings = CreateCachedSettingsData(installParams.SiteId);
            return new MonitorInstaller(item, installParams, installer, monitorCachedSettings, monitorService);
        }

        /// <summary>
        /// Collects everything a new monitor client needs to run for the given site. It is called
        /// once per machine during Install.
        /// </summary>
        public MonitorCachedSettings CreateCachedSettingsData(string siteId)
        {
            var monitorSettings = new MonitorCachedSettings();

            //  1. MonitorKeyChainItems (from both domains local and monitor shared that belong to this tenant)
            var monitorKeyChainItems = KeyChainFactory.MonitorSharedChain.GetItems()
                                        .Union(KeyChainFactory.SharedChain.GetItems(), new KeyChainByKeyEqualityComparer()) // 2 from local
                                        .Select(k => new MonitorKeyChainItem(k))
                                        //  make sure to filter only the relevant one for this site
                                        .Where(c => (String.Equals(c.SiteId, siteId, StringComparison.InvariantCultureIgnoreCase) || c.SiteId == null || siteId == null) && !c.IsAssociatedWithDeletedSite);

            monitorSettings.MonitorKeyChainItems = new System.Collections.ObjectModel.Collection<MonitorKeyChainItem>(monitorKeyChainItems.ToList());

            // 2. AD Domain Identities
            var allIdentities = _monitorSharedConfigSynchronizer.GetMonitorADConnection().Select(a => a.ToMonitorDomainIdentity()).ToList();

            monitorSettings.AllIdentities = new System.Collections.ObjectModel.Collection<MonitorDomainIdentity>(allIdentities);

            // 3. ProxySettings(null is ok)
            monitorSettings.ProxySettings = _monitorSharedConfigSynchronizer.GetMonitorProxySettings(siteId);

            // 4. AdvancedBehaviorSettings
            monitorSettings.AgentAdvancedSettings = _monitorSharedConfigSynchronizer.GetMonitorAdvancedSettings()?.MapToOptions();

            // The installing user is null whenever the session, account context or account is
            // missing.
            monitorSettings.InstallingUser = _session?.AccountContext?.Account?.UserId.ToString();
            monitorSettings.Mak = OrganizationManagerAdapter.OrganizationManager?.Mak;
            monitorSettings.SiteId = siteId;

            // The approved-certificate issuer is only resolved for private-cloud sessions.
            if (_session?.IsPrivateCloud == true)
            {
                TestApproveCertificate(monitorSettings);
            }

            return monitorSettings;
        }

        /// <summary>
        /// Always leaves a CertificateInfo in place. An issuer is filled in only when the first key
        /// the approved-certificate dictionary enumerates maps to true.
        /// </summary>
        private void TestApproveCertificate(MonitorCachedSettings monitorSettings)
        {
            var webServicesController = ServiceDirector.GetService<IWebServicesController>();
            var approvedCertificateDict = webServicesController?.ApprovedCertificate;

            if (monitorSettings.ApproveCertificate == null)
            {
                monitorSettings.ApproveCertificate = new CertificateInfo();
            }

            string issuer = approvedCertificateDict?.Keys?.FirstOrDefault();
            if (approvedCertificateDict != null && issuer != null && approvedCertificateDict.TryGetValue(issuer, out var result) && result == true)
            {
                monitorSettings.ApproveCertificate.Issuer = issuer;
            }
        }

        /// <summary>
        /// Returns false when the service provider is not a paConsoleEngine or no advanced settings
        /// are mapped. Otherwise it returns the agent settings' MSP flag.
        /// </summary>
        private bool ResolveIsMspMode()
        {
            var paConsoleEngine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
            var advancedSettings = paConsoleEngine?.GetProvider<IAdvancedSettingsComponent>().Object;
            AgentAdvancedSettings advancedSettingsAgentParams = advancedSettings?.Map();
            if (advancedSettingsAgentParams == null)
            {
                return false;
            }

            return advancedSettingsAgentParams.IsMspMode;
        }

        #endregion
    }
}
