/*
 * Exposes the engine's subsystems and configuration as properties, tracks which folder of the
 * folder tree has focus, tears the engine down, and reports declined automated actions. Most
 * properties wrap private fields that are assigned elsewhere in the class. A few derive or change
 * state: the auto-connect interval, the timer switch, the focused folder and the user info.
 * Dispose runs its teardown at most once under syncLock, stops the timers first, disposes
 * components in a fixed order and then raises Disposed. WriteDecline logs the declined action and
 * passes the logged output on to an e-mail that is sent only when the incident has e-mail
 * follow-up.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using ZalriVio.Common;
using ZalriVio.Common.Alerts;
using ZalriVio.Common.Caching;
using ZalriVio.Common.Enums;
using ZalriVio.Common.Interfaces;
using ZalriVio.Configuration.Models;
using ZalriVio.UserManagement.Contracts;
using ZalriVio.WCFConnector.Engines;
using ZalriVio.WCFConnector.Syslog;
using log4net;
using Newtonsoft.Json;
using paClient.Core.Artifactory;
using CalnoRix.AIAssistant;
using CalnoRix.AIAssistant.Models;
using CalnoRix.ZalriVio.Actions;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AuthenticationServices;
using CalnoRix.ZalriVio.Client.Components;
using CalnoRix.ZalriVio.Client.DataRetriever;
using CalnoRix.ZalriVio.Client.Helpers;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Incidents.Schema;
using CalnoRix.ZalriVio.Client.Incidents.WSClient;
using CalnoRix.ZalriVio.Client.Incidents.WSProtocol;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Logging.Splunk;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.DataRetriever;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Engine;
using CalnoRix.ZalriVio.Client.Security;
using CalnoRix.ZalriVio.Client.StressSettings;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Components;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Messages;
using CalnoRix.ZalriVio.DependencyInjection;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Schema;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Services.Implementations;
using CalnoRix.ZalriVio.Store.Services.Models;
using CalnoRix.ZalriVio.UMPrivateCloud.ProxyManagement;
using CalnoRix.EndpointAdapter.Contracts.Query;
using CalnoRix.EndpointAdapter.Models.Common.Deployers;
using CalnoRix.Configuration;
using CalnoRix.FileMasterShared;
using CalnoRix.General;
using CalnoRix.General.Reflection;
using CalnoRix.General.Timers;
using CalnoRix.InstalledSoftwareControllerShared;
using CalnoRix.Runtime;
using CalnoRix.Services;
using CalnoRix.Services.Discovery.Interfaces;
using CalnoRix.Threading;
using CalnoRix.Threading.Runspaces;
using CalnoRix.UMPrivateCloud.Common.Config.Endpoint;
using CalnoRix.UMPrivateCloud.Common.DiscoveryNoSql.Models;
using CalnoRix.W3;
using CalnoRix.Windows.Forms;
using Environment = System.Environment;
using IAlertsDispatcher = CalnoRix.ZalriVio.Client.IAlertsDispatcher;
using ITableExportProvider = CalnoRix.ZalriVio.Client.ITableExportProvider;
using CalnoRix.ZalriVio.Client.MetricAlertSettings;
using CalnoRix.ZalriVio.MasterShared.DTOs.Master.Contracts;
using ZalriVio.Common.Notifications;
using CalnoRix.ZalriVio.Client.Security.TrustedBrowsers;
using System.Drawing.Printing;
using CalnoRix.EndpointAdapter.Common;
using CalnoRix.ZalriVio.Client.NewFeatureAssigner;
using CalnoRix.EndpointAdapter.Models.Common.Agents;
using CalnoRix.ZalriVio.MasterShared.DTOs.Logging;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.UMPrivateCloud.Common.DiscoveryNoSql;
using CalnoRix.EndpointAdapter.Contracts.Common.Agents;
using global::License.WS.Shared;
using CalnoRix.ZalriVio.Store.Services.Models.DTO;
using CalnoRix.EndpointAdapter.Contracts.Credentials;
using CalnoRix.UMPrivateCloud.Common.Config;
using CalnoRix.UMPrivateCloud.Common.Config.RegularObjects;
using CalnoRix.ZalriVio.MasterShared.DTOs.Exporter;
using CalnoRix.ConfigurationServices.ProtocolBuffers;
using CalnoRix.EndpointAdapter.Models.Common.Machines;
using CalnoRix.UMPrivateCloud.Common.Config.Curator;
using CalnoRix.UMPrivateCloud.Common.Config.Machine;

namespace CalnoRix.ZalriVio.Client
{
    public partial class paConsoleEngine : IServiceProvider, ISystem, IComponentDependenciesProvider, IEventLog,
        ICloudServicesConsumer
    {
        /// <summary>
        /// Without a current session this returns a fresh default CheckInData on every call, so
        /// changes made to that object are not kept anywhere.
        /// </summary>
        public UserManagement.CheckInData.CheckInData CheckInData => CurrentSession == null ? new UserManagement.CheckInData.CheckInData() : CurrentSession.SessionContext.CheckinData;

        /// <summary>
        /// Reports how many items are queued in the background runspace right now.
        /// </summary>
        public int QueueCount { get { return this.backgroundRunspace.Count; } }

        public paFolderTree FolderTree
        {
            get { return (folderTree); }
            set { folderTree = value; }
        }

        /// <summary>
        /// Returns the same object as FolderTree, seen through the IRepositoryTree interface.
        /// </summary>
        public IRepositoryTree RepositoryTree { get { return FolderTree; } }

        public IInformationSourceManager InformationSourceManager { get { return informationSourceManager; } }

        public ILinuxRecordsHandler LinuxRecordsHandler { get { return linuxRecordsHandler; } }

        public ZalriVioStore ZalriVioStore
        {
            get { return zalriVioStore; }
            private set { zalriVioStore = value; }
        }

        public IPublicConfigurationPublisher<PublicConfiguration> PublicConfigurationPublisher
        {
            get { return publicConfigurationPublisher; }
            private set { publicConfigurationPublisher = value; }
        }

        public IConfigurationAdapter<PublicConfiguration> ConfigurationAdapterInterface
        {
            get { return publicConfigurationAdapter; }
            private set { publicConfigurationAdapter = value; }
        }

        public IConfigurationAdapter<CommonConfiguration> CommonConfigurationAdapterInterface
        {
            get { return commonConfigurationAdapter; }
            private set { commonConfigurationAdapter = value; }
        }

        public ConfigurationManager ConfigurationManager
        {
            get { return configurationManager; }
            private set { configurationManager = value; }
        }

        public ZalriVioSession CurrentSession
        {
            get { return zalriVioSession; }
            private set { zalriVioSession = value; }
        }

        /// <summary>
        /// Backed by the private configuration's user preferences and counted in minutes, as the
        /// setter's TimeSpan.FromMinutes conversion shows.
        /// </summary>
        public int iAutoConnectInterval
        {
            get
            {
                var common = ConfigurationManager.PrivateConfig;
                int retVal = common.UserPreferences.iAutoConnectInterval;
                // Reading has a side effect: a stored value of zero or less is replaced by 5 and
                // written back. For example, a stored 0 becomes 5, and 5 is returned.
                if (retVal <= 0)
                {
                    common.UserPreferences.iAutoConnectInterval = retVal = 5;
                }
                return (retVal);
            }
            set
            {
                // Zero passes this check, but a stored zero is reported as 5 by the getter on the
                // next read.
                if (value < 0)
                    throw (new ArgumentException("Auto connect interval cannot be negative"));

                // The information source manager is updated only when the value actually changes.
                // Setting 15 over a stored 10 gives it a 15-minute interval, while setting 10
                // again does nothing.
                if (value != ConfigurationManager.PrivateConfig.UserPreferences.iAutoConnectInterval)
                {
                    ConfigurationManager.PrivateConfig.UserPreferences.iAutoConnectInterval = value;

                    InformationSourceManager.AutoConnectInterval = TimeSpan.FromMinutes(value);
                }

            }
        }

        /// <summary>
        /// Mirrors isRunning. The task scheduler is started or stopped only when the value changes,
        /// so repeating the same value never restarts it.
        /// </summary>
        public bool TimersEnabled
        {
            get { return (isRunning); }
            set
            {
                log.DebugFormat("TimersEnabled value : {0} , enableTimers: {1}", value.ToString(), isRunning.ToString());

                if (isRunning != value)
                {
                    isRunning = value;
                    if (isRunning)
                        TaskScheduler.Start();
                    else
                        TaskScheduler.Stop();
                }
            }
        }

        public bool bDenyEvents
        {
            get { return denyEventsEnabled; }
            set { denyEventsEnabled = value; }
        }

        public ConsoleActionManager ActionManager { get { return consoleActionManager; } }

        public DBRequestsAdapter DBAdapter { get { return dbRequestsAdapter; } }

        public IViewManager ViewManager { get { return viewManager; } }

        /// <summary>
        /// The focused folder is held as a path in consoleSiteId, and an empty path counts as the
        /// root.
        /// </summary>
        public string sFocusedFolder
        {
            get { return (consoleSiteId); }
            set
            {
                if (consoleSiteId == value)
                    return;

                // WARNING : if the focused folder is the root folder we don't update it
                if (IsRootFolderPath(value))
                    if (IsRootFolderPath(consoleSiteId))
                        return;


                // The view scope is updated before the change event fires, so handlers already see
                // the new root path.
                consoleSiteId = value;
                ViewManager.Scope.RootFolderPath = value;
                RaiseFocusedFolderChanged();
            }
        }
        /// <summary>
        /// Gives an empty string, not null, when no focused folder record can be resolved.
        /// </summary>
        public string sFocusedFolderFullPath
        {
            get
            {
                paTreeContainerEntityRecord recFolder = GetFocusedFolder();

                return recFolder == null ? string.Empty : (recFolder.RetrieveFullPath());
            }
        }

        /// <summary>
        /// Resolves consoleSiteId against the current tree: null when there is no tree, the root
        /// folder for an empty path, and otherwise a lookup by path.
        /// </summary>
        public paTreeContainerEntityRecord GetFocusedFolder()
        {
            paFolderTree tree = FolderTree;

            if (tree == null) return (null);

            string folderPath = consoleSiteId;

            if (string.IsNullOrEmpty(folderPath))
                return (tree.RootFolder);

            // The 'as' cast gives null when the path is unknown or names a record that is not a
            // container.
            return (tree[folderPath] as paTreeContainerEntityRecord);
        }

        /// <summary>
        /// False while the tree is not loaded. Otherwise it is true only when the focused path is
        /// neither empty nor the root path.
        /// </summary>
        public bool HasFocusOnFolder
        {
            get
            {
                return !FolderTree.IsLoaded ? false : !IsRootFolderPath(consoleSiteId);
            }
        }

        /// <summary>
        /// Without a root folder this is false even for an empty path. With a root folder, an empty
        /// or null path counts as root, and any other path must equal the root's path exactly
        /// (ordinal, case-sensitive comparison).
        /// </summary>
        private bool IsRootFolderPath(String path)
        {
            paFolderRecord recRoot = FolderTree.RootFolder;

            if (recRoot == null)
                return false;

            if (!String.IsNullOrEmpty(path))
                return path == recRoot.Path;

            return true;
        }

        /// <summary>
        /// When no manager has been set, each read creates a new DefaultUIManager, so two reads are
        /// not the same object.
        /// </summary>
        public IUIManager UIManager
        {
            get
            {
                if (uiManager == null)
                    return (new DefaultUIManager());

                return uiManager;
            }
            set
            {
                uiManager = value;
                // Only a non-null manager is stored in the instruction factory under the key
                // "uiManager".
                if (uiManager != null)
                    InstructionFactory.CreateFactory().StoreObject("uiManager", uiManager);
            }
        }
        public bool bDisposed { get { return (disposed); } }
        /// <summary>
        /// The value lives in the static paUserInfo.Current, so it is shared rather than held per
        /// engine.
        /// </summary>
        public paUserInfo CurrentUserInfo
        {
            get { return paUserInfo.Current; }
            set
            {
                // The organization's custom security policy flag is copied onto the user before it
                // is published. A null value is published as it is.
                if (value != null)
                {
                    value.SecureOrganization = this.ConfigurationManager.HasCustomSecurityPolicy;
                }
                paUserInfo.Current = value;
            }
        }

        public MultiTaskTimer MultiTaskTimer { get { return multiTaskTimer; } }
        public LicenseRestrictionsManager RestrictionsManager { get { return licenseRestrictionsManager; } }
        public IRecordsDB RecordsDB { get { return (recordsDb); } }
        public IMasterIdentifierService MasterSvc { get { return (masterIdentifierService); } }
        public IncidentsCloudDispatcher IncidentsDispatcher
        {
            get { return incidentsCloudDispatcher; }
            set { incidentsCloudDispatcher = value; }
        }

        /// <summary>
        /// The same dispatcher field is also exposed below through the tester interface.
        /// </summary>
        public IAlertsDispatcher IncidentWebHookDispatcher
        {
            get => incidentWebHookDispatcher;
        }


        public IAlertsDispatcherTester WebHookTester => incidentWebHookDispatcher;


        /// <summary>
        /// A missing dispatcher counts as disconnected.
        /// </summary>
        public bool IncidentsDisconnected
        {
            get
            {
                if (IncidentsDispatcher == null) return (true);
                return (IncidentsDispatcher.Status == IncidentServiceConnectionStatus.Disconnected);
            }
        }

        /// <summary>
        /// A missing dispatcher counts as offline.
        /// </summary>
        public bool IncidentsOffline
        {
            get
            {
                if (IncidentsDispatcher == null) return (true);
                return (IncidentsDispatcher.Offline);
            }
        }

        public OrganizationPresetsManager PresetsManager
        {
            get { return organizationPresetsManager; }
            set { organizationPresetsManager = value; }
        }

        public VirtualExpertManager VirtualExpertManager
        {
            get { return virtualExpertManager; }
            set { virtualExpertManager = value; }
        }

        public EmailTemplateManager EmailTemplateManager
        {
            get { return emailTemplateManager; }
            set { emailTemplateManager = value; }
        }

        public IOrganizationSettingsComponent OrganizationSettingsComponent
        {
            get { return organizationSettingsComponent; }
            private set { organizationSettingsComponent = value; }
        }

        public IAgentSettingsComponent AgentSettingsComponent
        {
            get { return agentSettingsComponent; }
            private set { agentSettingsComponent = value; }
        }

        public ISecurityPoliciesComponent SecurityPoliciesComponent
        {
            get { return securityPoliciesComponent; }
            private set { securityPoliciesComponent = value; }
        }

        public ISecurityRolesComponent SecurityRolesComponent
        {
            get { return securityRolesComponent; }
            private set { securityRolesComponent = value; }
        }

        public IComputersComponent ComputersComponent
        {
            get { return computersComponent; }
            private set { computersComponent = value; }
        }

        public IComputerAttributesComponent ComputerAttributesComponent
        {
            get { return computerAttributesComponent; }
            private set { computerAttributesComponent = value; }
        }

        public ISbaComponent SbaComponent
        {
            get { return sbaComponent; }
            private set { sbaComponent = value; }
        }

        public IStressComponent StressComponent
        {
            get { return stressComponent; }
            private set { stressComponent = value; }
        }

        public IBranchMappingComponent BranchMappingComponent
        {
            get { return branchMappingComponent; }
            private set { branchMappingComponent = value; }
        }

        public IMonitorClientsComponent MonitorClientsComponent
        {
            get { return monitorClientsComponent; }
            private set { monitorClientsComponent = value; }
        }

        public IClusterSitesComponent ClusterSitesComponent
        {
            get { return clusterSitesComponent; }
            private set { clusterSitesComponent = value; }
        }

        public ISolveConfigurationComponent SolveConfigurationComponent
        {
            get { return solveConfigurationComponent; }
            private set { solveConfigurationComponent = value; }
        }

        public ISharedCredentialsComponent SharedCredentialsComponent
        {
            get { return sharedCredentialsComponent; }
            private set { sharedCredentialsComponent = value; }
        }

        public ITreeItemUpdateDispatcher TreeItemUpdateDispatcher
        {
            get { return (treeItemUpdateDispatcher); }
            private set { treeItemUpdateDispatcher = value; }
        }

        public IProcessReductionConfigurationComponent ProcessReductionConfiguration
        {
            get { return processReductionConfigurationComponent; }
            private set { processReductionConfigurationComponent = value; }
        }

        public IServicesMonitoringConfigurationComponent ServicesMonitoringConfiguration
        {
            get { return servicesMonitoringConfigurationComponent; }
            private set { servicesMonitoringConfigurationComponent = value; }
        }

        public IIndependentSitesHelper IndependentSitesHelper
        {
            get { return independentSitesHelper; }
            set { independentSitesHelper = value; }
        }

        #region Events
        /// <summary>
        /// The disconnect and the reset of the crossed-restrictions state run outside the try, so
        /// their exceptions reach the caller. Only the trace and event-log writes are guarded.
        /// </summary>
        public void DisconnectAllDueToRestrictions(CrossedLicense crossedLicense, bool shouldSetPenalty = false)
        {
            informationSourceManager.DisconnectAll(crossedLicense, shouldSetPenalty);
            RestrictionsManager.ResetRestrictionsCrossed();
            try
            {
                var message = "You have reached the limit of sessions for your license and ZalriVio disconnected all machines";
                sxTrace.WriteEvent(TraceEventType.Warning, "ZalriVio License Crossed", $"You have reached the limit of sessions for your license and ZalriVio disconnected all machines",new object[]{ });

                // Written as a forced warning with event id 999. Any exception from this or from
                // the trace is swallowed, so the disconnect still stands.
                eventLog.ForceLog(message, EventLogEntryType.Warning, 999, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Forwards to the main overload with bSaveConfiguration set to true.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// A second call returns inside the lock before teardown and does not raise Disposed again.
        /// A call that gets past the guard raises Disposed even when teardown throws, because the
        /// catch lets control reach RaiseDisposed.
        /// </summary>
        public void Dispose(bool bSaveConfiguration)
        {
            try
            {
                lock (syncLock)
                {
                    if (disposed)
                        return;

                    // Timers are switched off before the disposed flag is set and before
                    // components are released, so the task scheduler is stopped first.
                    TimersEnabled = false;
                    disposed = true;


                    // Components are disposed one after another. An exception in any of them skips
                    // the rest, including the pending actions and the save of cached repositories,
                    // and is logged by the catch below.
                    tableExportProvider.Dispose();
                    DisposeRunspace();
                    DBAdapter.Dispose();
                    ActionManager.Dispose();
                    multiTaskTimer.Dispose();
                    DelayedExecuter.Dispose();
                    IncidentsDispatcher?.Dispose();
                    MasterSvc.Dispose();
                    {
                        // Queued pending actions run once during teardown, in list order, and the
                        // list is then cleared. A null list is skipped.
                        pendingActions?.ForEach((action) => action.Invoke());
                        pendingActions?.Clear();
                    }

                    ZalriVioStore.SaveCachedRepositories();

                    // The static file and installed-software providers are disposed through
                    // IDisposable, and only when one is set.
                    if (FilesProvider.Provider != null)
                        ((IDisposable)FilesProvider.Provider).Dispose();

                    if (InstalledSoftwareControllerProvider.Provider != null)
                        ((IDisposable)InstalledSoftwareControllerProvider.Provider).Dispose();

                    // Clears the service entries registered under the "engine" key.
                    ServiceDirector.Clear("engine");
                }
            }
            catch (Exception e)
            {
                // Teardown failures are logged as forced errors with event id 1003 and are not
                // rethrown.
                ForceLog($"Unexpected error occurred during dispose console engine.\r\n{sxEventLog.GetExceptionDescription(e, true)}", EventLogEntryType.Error, 1003, true);
            }

            RaiseDisposed();
        }

        private void DisposeRunspace()
        {
            ((Runspace)backgroundRunspace).Dispose();
        }
        public event EventHandler Disposed
        {
            add { disposedHandler += value; }
            remove { disposedHandler -= value; }
        }
        /// <summary>
        /// Subscriber exceptions are swallowed. A throwing subscriber still stops any handlers
        /// after it in the multicast invocation list.
        /// </summary>
        private void RaiseDisposed()
        {
            try
            {
                disposedHandler?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception)
            {
            }
        }
        #endregion //events
        #region Providing UI Manager For Actions and Activities

        /// <summary>
        /// Sets the UIManager property, which also stores a non-null manager in the instruction
        /// factory, and then registers the same manager both as an external service and as an
        /// IUIManager provider.
        /// </summary>
        public void ApplyUIManager(IUIManager manager)
        {
            UIManager = manager;

            RegisterExternalService(typeof(IUIManager), manager);
            this.RegisterProvider<IUIManager>(manager);
        }

        /// <summary>
        /// Builds a decline message from the reason and the optional exception, then resolves the
        /// target computer name from the incident's "ComputerId" property. That cast needs the
        /// stored value to be a Guid.
        /// </summary>
        public void WriteDecline(Incident incindent, AutoActionDeclineReason decline, IncindentRunSBAAction action, Instruction instruction, string instructionName, string CreditionalsString, InstructionType iOperationType, Exception ex = null)
        {
            string sExceptionContent = GetAutoActionDeclineMessage(decline, ex);
            string assygnedName = IncidentComputerNamePropertyReader.GetComputerNameFromGuid((Guid)incindent.IncidentsProperties["ComputerId"], AlertsFactory.Current.ConsoleEngine);
            var viewerErrorData = new ViewerErrorData(incindent, action, instruction, instructionName, CreditionalsString, iOperationType, assygnedName, sExceptionContent);

            // The text returned by the viewer log becomes part of the mail data, so logging must
            // come before the mail is built.
            string output = LogAutomatedActionError(viewerErrorData);
            // Set when an instruction is present and passed to the mail step as its sbaScript
            // flag.
            bool sbaString = instruction != null;
            // The script text is taken from the instruction's Tag when that Tag is an SBAVersion.
            // Any missing link in the chain gives null, and a single space is used when there is
            // no instruction at all.
            string scriptText = instruction != null ? ((instruction.Tag as SBAVersion)?.SBADescriptor?.ExecutionDescriptor?.GetScript()) : " ";
            MailErrorData mailErrorData = new MailErrorData(incindent, action, instruction, instructionName, CreditionalsString, assygnedName, output, sExceptionContent, scriptText);
            TrySendMailAboutError(mailErrorData, sbaString);
        }

        /// <summary>
        /// Sends a failure e-mail only when the incident has e-mail follow-up, which also supplies
        /// the recipients. Any exception is logged at debug level and swallowed, so WriteDecline
        /// never fails because of mail.
        /// </summary>
        private void TrySendMailAboutError(MailErrorData mailErrorData, bool sbaScript)
        {
            log.Debug("function=TrySendMailAboutError Begins.  mailErrorData.TargetName=" + mailErrorData?.TargetName);
            try
            {
                if (mailErrorData.Incindent.DoesHaveEmailFollowUp(out EmailRecipents addresses))
                {
                    var sbaErrorData = new SBAErrorData()
                    {
                        LastModifiedBy = mailErrorData.Action.ActionModifier,
                        Credentials = string.IsNullOrEmpty(mailErrorData.CreditionalsString) ? $"{Environment.UserDomainName}\\{Environment.UserName}" : mailErrorData.CreditionalsString,
                        TargetType = mailErrorData.Instruction != null ? mailErrorData.Instruction.ExecutionContext.ToString() : string.Empty,
                        TargetName = mailErrorData.TargetName,
                        Activity = "Script Action run",
                        Object = mailErrorData.Incindent.GetIncidentSubject(),
                        Trigger = mailErrorData.Incindent.Trigger.TriggerName,
                        ScriptAction = mailErrorData.Instruction != null ? mailErrorData.Instruction.InstructionInfo.Title : mailErrorData.InstructionName,
                        AssignedTo = mailErrorData.Assign,
                        ExecutionContext = mailErrorData.Instruction?.ExecutionContext.ToString(),
                        Error = mailErrorData.DeclineEx
                    };

                    // Sending goes through the action manager's operation queue manager, which
                    // also receives the script text and the script flag.
                    this.consoleActionManager.OperationQ.Manager.SendEmailsForFailure(mailErrorData.Incindent, sbaErrorData, addresses, mailErrorData.ScriptText, sbaScript);
                    log.Debug("function=TrySendMailAboutError ends.  mailErrorData.TargetName=" + mailErrorData.TargetName);
                }
            }
            catch (Exception ex)
            {
                log.Debug($"function=TrySendMailAboutError mailErrorData.TargetName={mailErrorData?.TargetName}" + " errorMessage=" + ex.Message + " stackTrace=" + ex.StackTrace);
            }
        }

        #endregion
    }
}
