/*
 * Handles the configuration adapter's events for the console: loading and unloading of public and
 * common configuration, publishing, offline recovery, shared-configuration discovery, folder
 * queries, creation of default instances and change notifications. Legacy loads and default
 * creation both run the public configuration through ApplyConfigurationDefaults, so any missing
 * section is filled before use. Publishing activates the core configuration clients, and unloading
 * detaches from zalriVioInstanceDescriptor and then clears the admin cache and UI state. Update
 * and folder-tree events are wrapped in closure objects whose Notify is queued on the main thread
 * through ApplicationRunner.BeginInvoke. Two agent advanced settings can be overridden by admin
 * lockdown templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using AppLoadTimeTracing;
using ZalriVio.Client.Base;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Contracts;
using ZalriVio.Core.AuditLog.Events.AccessRights;
using ZalriVio.Core.AuditLog.Models;
using ZalriVio.Core.AuditLog.Models.AccessRights;
using ZalriVio.MasterService;
using ZalriVio.ServiceDiscovery.Common.Consumer;
using ZalriVio.ServiceDiscovery.Common.Models;
using ZalriVio.UM.ShadowAccounts.Client;
using ZalriVio.UserManagement.Contracts.Assets;
using ZalriVioEvents.Lib.Contract;
using ZalriVioEvents.Lib.Factory.Contract;
using ZalriVioEvents.Lib.Facts;
using ZalriVioEvents.Lib.Facts.AccessRights;
using FolderTreeSync;
using libCalnoRixCommon.Core;
using log4net;
using Newtonsoft.Json;
using paClient.Core;
using paClient.Core.Commands.Requests.MasterServiceAPI;
using paClient.Core.Commands.Requests.MasterServiceLAPI;
using paClient.Core.Commands.Responses;
using paClient.Core.SecurityPolicy;
using paClient.Statistics;
using paCommon.Core;
using paCommon.Core.Helpers;
using paCommon.Core.Records;
using paCommon.Core.ScriptBasedActions.Zalrivio;
using paCommon.Core.Security;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.Agents.RemoteUpdate;
using CalnoRix.ZalriVio.Client.ADManagementTools;
using CalnoRix.ZalriVio.Client.AdvancedRules;
using CalnoRix.ZalriVio.Client.Ai;
using CalnoRix.ZalriVio.Client.BestPractices;
using CalnoRix.ZalriVio.Client.BranchMapping;
using CalnoRix.ZalriVio.Client.Cloud.Services;
using CalnoRix.ZalriVio.Client.Cloud.Services.Credentials;
using CalnoRix.ZalriVio.Client.Cloud.Services.Rest.API;
using CalnoRix.ZalriVio.Client.Com;
using CalnoRix.ZalriVio.Client.Com.Calnorix.Zalrivio.V2;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Configuration.Common;
using CalnoRix.ZalriVio.Client.Configuration.WebsocketService;
using CalnoRix.ZalriVio.Client.CustomActions;
using CalnoRix.ZalriVio.Client.CustomConnections;
using CalnoRix.ZalriVio.Client.DataAccess;
using CalnoRix.ZalriVio.Client.Dialogs;
using CalnoRix.ZalriVio.Client.Dialogs.CustomAction;
using CalnoRix.ZalriVio.Client.DisconnectionRules;
using CalnoRix.ZalriVio.Client.Encryption;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Client.Features;
using CalnoRix.ZalriVio.Client.FileTransfer.Uploader;
using CalnoRix.ZalriVio.Client.ForceUpdateOnNextConsoleStart;
using CalnoRix.ZalriVio.Client.FUT;
using CalnoRix.ZalriVio.Client.Helpers;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Interactions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ItsmConnectionManager;
using CalnoRix.ZalriVio.Client.LegacyScriptBasedActions.Zalrivio;
using CalnoRix.ZalriVio.Client.LegacyScriptBasedActions.External;
using CalnoRix.ZalriVio.Client.LicenseChecker.DataModels;
using CalnoRix.ZalriVio.Client.Licensing;
using CalnoRix.ZalriVio.Client.Logging.Configuration;
using CalnoRix.ZalriVio.Client.MonitorManagement.Gpu;
using CalnoRix.ZalriVio.Client.MonitorManagement.KVMMode;
using CalnoRix.ZalriVio.Client.Monitors;
using CalnoRix.ZalriVio.Client.Netscaler;
using CalnoRix.ZalriVio.Client.NotificationRules;
using CalnoRix.ZalriVio.Client.OSTime;
using CalnoRix.ZalriVio.Client.Pluggins;
using CalnoRix.ZalriVio.Client.PluginsManager;
using CalnoRix.ZalriVio.Client.PluginsManager.DataModels;
using CalnoRix.ZalriVio.Client.PublicAPI;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.ScheduleElements;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Security;
using CalnoRix.ZalriVio.Client.SelfServiceSupport.DataModels;
using CalnoRix.ZalriVio.Client.Shadowing;
using CalnoRix.ZalriVio.Client.SolVE.Private;
using CalnoRix.ZalriVio.Client.SolVE.Private.BusinessLogic.MachinesFilter.Models;
using CalnoRix.ZalriVio.Client.SupportedServices;
using CalnoRix.ZalriVio.Client.Uploader;
using CalnoRix.ZalriVio.Client.UserExperience.ImpactCompare.Persistence;
using CalnoRix.ZalriVio.Client.Virtual.Services;
using CalnoRix.ZalriVio.Common.CloudConnectors.Services.External;
using CalnoRix.ZalriVio.Common.Helpers;
using CalnoRix.ZalriVio.Common.Uploader;
using CalnoRix.ZalriVio.Common.YouTube;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Store.Client;
using CalnoRix.ZalriVio.Store.Client.Parsers;
using CalnoRix.Core.ADM;
using CalnoRix.Core.Contract;
using CalnoRix.Core.Factory;
using CalnoRix.Core.Managers;
using CalnoRix.Core.WorkerPool;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Models;
using CalnoRix.Configuration.Services;
using CalnoRix.General;


namespace CalnoRix.ZalriVio.Client {

	public partial class ConfigurationManager : ICloudServicesConsumer, IPrivateConfiguration, ILocalNodeConfig, IConfigurationConnectionStatus {

		/// <summary>
		/// Sets HasMetaData only when a descriptor exists. The descriptor is still passed to
		/// ActivateCoreConfigurationClients when it is null.
		/// </summary>
		private void OnConfigurationPublished(object sender, PublishEventArgs<PublicConfiguration> e) {
			if (zalriVioInstanceDescriptor != null) {
				zalriVioInstanceDescriptor.HasMetaData = true;
			}
			ActivateCoreConfigurationClients(zalriVioInstanceDescriptor);
		}

		private void OnConfigurationUnavailable(object sender, ConfigurationUnavailableEventArgs e) {
		}

		private void OnRecoveringFromOffline(object sender, RecoveringFromOfflineEventArgs e) {
		}

		/// <summary>
		/// Only the offline-sync return method switches the adapter to the offline copy; for any
		/// other method UseOfflineConfiguration keeps the value it arrived with.
		/// </summary>
		private void OnSharedConfigurationDiscovered(object sender, SharedConfigurationDiscoveredEventArgs e) {
			if (e.ReturnMethod == SyncMethod.OfflineSync) {
				e.UseOfflineConfiguration = true;
			}
		}

		/// <summary>
		/// Marks the query handled and answers it with CommonConfigurationFolder, the location used
		/// for the common configuration.
		/// </summary>
		private void OnQueryStringRequested(object sender, QueryStringEventArgs e) {
			e.Handled = true;
			e.Response = CommonConfigurationFolder;
		}

		/// <summary>
		/// Loading and unloading of the common configuration are forwarded unchanged to
		/// commonConfigurationManager.
		/// </summary>
		private void OnCommonConfigurationLoaded(object sender, ConfigurationEventArgs<CommonConfiguration> e) {
			commonConfigurationManager.HandleConfigLoad(e.ConfigurationObject);
		}

		private void OnCommonConfigurationUnloaded(object sender, ConfigurationEventArgs<CommonConfiguration> e) {
			commonConfigurationManager.HandleUnload();
		}

		/// <summary>
		/// Supplies the instance built by CreateCommonConfigurationDefault whenever the adapter
		/// asks for a new common configuration.
		/// </summary>
		private void OnCreateCommonInstance(object sender, CreateInstanceEventArgs<CommonConfiguration> e) {
			e.Handled = true;
			e.Instance = CreateCommonConfigurationDefault();
		}

		private void LogConfigurationUnavailable(object sender, ConfigurationUnavailableEventArgs e) {
			// An error is recorded only when all four conditions hold: a configuration is already
			// loaded, connection details exist, they mark the best configuration service, and
			// exception details exist. The message joins the exception message and its Reason,
			// e.g. "Timeout Availability reason - X".
			if (e.IsConfigurationLoaded && e.ConnectionDetails != null && e.ConnectionDetails.IsBestConsfigurationService && e.ExceptionDetails != null) {
				RecordPreferredServerError(string.Format("{0} Availability reason - {1}", ((Exception)e.ExceptionDetails).Message, e.ExceptionDetails.Reason), e.FailedMethod, e.InvocationTime, e.FailureTime, e.EnvelopSize, CurrentConfigurationServiceDescriptor);
			}
		}

		/// <summary>
		/// Looks only at server changes in the "IsCustomSecuritySettings" category. An update whose
		/// element map item is missing is skipped. Each update owned by a
		/// SecurityPolicyRolesCollectionConfig flagged custom cancels the recovery and calls
		/// HandleCustomSecuritySettingsConflict. The loop does not stop at the first match, so the
		/// handler runs once for every matching update.
		/// </summary>
		private void CancelCustomSecurityUpdates(object sender, RecoveringFromOfflineEventArgs e) {
			ElementsUpdateCollection updates = e.ServerChanges.GetUpdatesByCategory("IsCustomSecuritySettings");
			if (updates.Count > 0) {
				foreach (ConfigurationElementUpdate update in updates) {
					ConfigurationElementInfo elementInfo = update.TryGetElementMapItem();
					if (elementInfo == null) {
						continue;
					}
					SecurityPolicyRolesCollectionConfig roles = elementInfo.InstanceOwner as SecurityPolicyRolesCollectionConfig;
					if (roles != null && roles.IsCustomSecuritySettings) {
						e.Cancel = true;
						HandleCustomSecuritySettingsConflict();
					}
				}
			}
		}

		/// <summary>
		/// The getter returns the adapter's stored value, or 0 when there is no adapter. The setter
		/// takes seconds, raises anything below 3 to 3 and stores the result times 1000. For
		/// example, setting 2 stores 3000 and setting 10 stores 10000, and the getter then returns
		/// 10000, not 10.
		/// </summary>
		public int SyncLoopInterval {
			get {
				return ConfigurationAdapter?.SyncLoopInterval ?? 0;
			}
			set {
				ConfigurationAdapter.SyncLoopInterval = Math.Max(3, value) * 1000;
			}
		}

		/// <summary>
		/// Read in seconds from the current session's organization info, independently of the
		/// adapter's SyncLoopInterval.
		/// </summary>
		private TimeSpan SyncLoopTimeSpan => TimeSpan.FromSeconds(consoleEngine.CurrentSession.OrganizationContext.OrgInfo.SyncLoopInterval);

		/// <summary>
		/// The ConfigurationServiceChanged handler is removed and the preferred-service search
		/// stopped before the field is cleared, while the descriptor is still reachable. The cache
		/// and UI steps below run whether or not a descriptor was set.
		/// </summary>
		private void OnPublicConfigurationUnloaded(object sender, ConfigurationEventArgs<PublicConfiguration> e) {
			if (zalriVioInstanceDescriptor != null) {
				zalriVioInstanceDescriptor.ConfigurationServiceChanged -= OnConfigurationServiceChanged;
				StopSearchingPreferredService();
				zalriVioInstanceDescriptor = null;
			}
			LocalAdminCache.Clear();
			UnloadStressSettings();
			UnloadControllersUi();
		}

		private void UnloadControllersUi() {
			consoleEngine.UIManager.ControllersUiManager.UnloadConfigurationHandle();
		}

		/// <summary>
		/// Failures while notifying the stress manager are traced and not rethrown, so the
		/// controllers UI unload in OnPublicConfigurationUnloaded still runs afterwards.
		/// </summary>
		private void UnloadStressSettings() {
			try {
				IUIComponentsManager stressManager = consoleEngine.UIManager.StressManager;
				if (stressManager != null) {
					stressManager.NotifyConfigurationUnloaded();
				}
			} catch (Exception ex) {
				sxTrace.WriteEvent(TraceEventType.Error, "Configuration", 0, "An error occure while unloading Stress settings controls.\r\n{0}", new object[1] {
					(object)sxEventLog.GetExceptionDescription(ex, showTypes: true)
				});
			}
		}

		/// <summary>
		/// SecurityPolicyFactory sees the updates synchronously on the calling thread. The rest of
		/// the work is captured in the closure and queued on the main thread. The returned
		/// IAsyncResult is not waited on, so this handler returns before Notify runs.
		/// </summary>
		private void OnConfigurationUpdates(object sender, ConfigurationUpdateEventsArgs e) {
			ConfigurationUpdateClosure closure = new ConfigurationUpdateClosure();
			closure.owner = this;
			closure.eventArgs = e;
			clientLogger.Debug((object)"Processing Configuration updates");
			SecurityPolicyFactory.Instance.OnConfigurationUpdate(e);
			clientLogger.Debug((object)"Queueing Configuration update hanlder on main thread.");
			IAsyncResult result = ApplicationRunner.Current.BeginInvoke((Delegate)new Action(closure.Notify), Array.Empty<object>());
		}

		/// <summary>
		/// Pushes the current AgentEventLogSettingsComponent object to the agent connection
		/// provider. Any failure is logged and swallowed so the event raiser is not affected.
		/// </summary>
		private void OnAgentEventLogSettingsChanged(object sender, AgentEventLogSettingsChangedEventArgs e) {
			try {
				consoleEngine.GetProvider<IAgentConnectionProvider>().ApplyNewAgentConfiguration(AgentEventLogSettingsComponent.Object);
			} catch (Exception ex) {
				clientLogger.Error((object)"An error occurred while AgentEventLogSettingsComponent Object changed.", ex);
			}
		}

		/// <summary>
		/// Follows the same deferral as OnConfigurationUpdates, but without the synchronous
		/// security policy step.
		/// </summary>
		private void OnFolderTreeUpdated(object sender, FolderTreeUpdatedEventArgs e) {
			FolderTreeUpdateClosure closure = new FolderTreeUpdateClosure();
			closure.owner = this;
			closure.eventArgs = e;
			clientLogger.Debug((object)"Processing Folder Tree updates");
			IAsyncResult result = ApplicationRunner.Current.BeginInvoke((Delegate)new Action(closure.Notify), Array.Empty<object>());
		}

		/// <summary>
		/// Builds one branch mapping model and applies it to both BranchMappingService and the
		/// agent connection provider. The provider's task is blocked on with
		/// GetAwaiter().GetResult(), so the handler does not return until it completes, and any
		/// exception from it reaches the caller directly.
		/// </summary>
		private void OnBranchMappingUpdated(object sender, BranchMappingUpdatedEventArgs e) {
			BranchMappingModel branchMappingModel = GetBranchMappingModel();
			BranchMappingService.ApplyBranchMapping(branchMappingModel);
			consoleEngine.GetProvider<IAgentConnectionProvider>().ApplyNewSessionBranchSettings(branchMappingModel).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Returns without calling handler when consoleEngine is null. Otherwise it resolves the
		/// repository tree adapter provider and gives it to handler, with debug logging before and
		/// after.
		/// </summary>
		private void InvokeFolderTreeAction(Action<IRepositoryTreeConfigurationAdapter> handler) {
			if (consoleEngine == null) {
				return;
			}
			clientLogger.Debug((object)"Checking for folder tree updates.");
			IRepositoryTreeConfigurationAdapter treeAdapter = consoleEngine.GetProvider<IRepositoryTreeConfigurationAdapter>();
			handler(treeAdapter);
			clientLogger.Debug((object)"folder tree is up to date.");
		}

		/// <summary>
		/// Returns true for every update without inspecting it.
		/// </summary>
		public bool DissmissRestrictionWarning(ConfigurationElementUpdate update) {
			return true;
		}

		/// <summary>
		/// Selects the folder-tree dictionary that matches the item's type, then removes the item
		/// from it by ObjectGuid.
		/// </summary>
		private void RemoveItemFromFolderTree(cuTreeItem item, ConfigurationElementInfo owner) {
			IDictionary dicTree = null;
			switch (item.eType) {
			case eItemType.Folder:
				dicTree = CurrentPublicConfiguration.FolderTree.Folders;
				break;
			case eItemType.Computer:
				dicTree = CurrentPublicConfiguration.FolderTree.Computers;
				break;
			case eItemType.RDP:
				dicTree = CurrentPublicConfiguration.FolderTree.RDPConnections;
				break;
			case eItemType.HFolder:
				dicTree = CurrentPublicConfiguration.FolderTree.HFolders;
				break;
			case eItemType.Hypervisor:
				dicTree = CurrentPublicConfiguration.FolderTree.Hypervisors;
				break;
			case eItemType.XDFolder:
				dicTree = CurrentPublicConfiguration.FolderTree.XDFolders;
				break;
			case eItemType.XDSite:
				dicTree = CurrentPublicConfiguration.FolderTree.XDSites;
				break;
			case eItemType.AwsFolder:
				dicTree = CurrentPublicConfiguration.FolderTree.AwsFolders;
				break;
			case eItemType.AwsConnection:
				dicTree = CurrentPublicConfiguration.FolderTree.AwsConnections;
				break;
			case eItemType.AzureConnection:
				dicTree = CurrentPublicConfiguration.FolderTree.AzureConnections;
				break;
			case eItemType.NetScalerFolder:
				dicTree = CurrentPublicConfiguration.FolderTree.NetScalerFolders;
				break;
			case eItemType.NetScalerConnection:
				dicTree = CurrentPublicConfiguration.FolderTree.NetScalerConnections;
				break;
			case eItemType.LinuxDataCollectorFolder:
				dicTree = CurrentPublicConfiguration.FolderTree.LinuxDCFolders;
				break;
			case eItemType.LinuxDataCollectorConnection:
				dicTree = CurrentPublicConfiguration.FolderTree.LinuxDCConnections;
				break;
			}
			// Item types not listed in the switch leave dicTree null, and nothing is removed.
			if (dicTree == null) {
				return;
			}
			// The IDictionary indexer returns object, so == compares references. An entry is
			// removed only when the stored value is this exact item. A different instance under
			// the same guid, or a missing key, leads to owner.ClearOnlyFromMetaData instead.
			if (dicTree.Contains(item.ObjectGuid) && dicTree[item.ObjectGuid] == item) {
				dicTree.Remove(item.ObjectGuid);
			} else {
				owner.ClearOnlyFromMetaData();
			}
		}

		private void OnElementsUpdated(object sender, ElementsUpdateEventArgs e) {
		}

		/// <summary>
		/// Marks the query handled and answers it with CacheDirectory. Being virtual, a subclass
		/// can supply a different folder.
		/// </summary>
		protected virtual void ConfigurationAdapter_QueryConfigurationFolder(object sender, QueryStringEventArgs e) {
			e.Handled = true;
			e.Response = CacheDirectory;
		}

		/// <summary>
		/// Reads the revision by casting the adapter to ConfigurationVersionDescriptor and passes
		/// it to publicConfigurationManager with the loaded configuration. The manager's
		/// PublicConfig is then filled with defaults, using the descriptor's DisplayName as the
		/// organization name for a default folder tree.
		/// </summary>
		private void ConfigurationAdapter_LegacyConfigurationLoaded(object sender, ConfigurationEventArgs<PublicConfiguration> e) {
			publicConfigurationManager.HandleLegacyConfigLoad(e.ConfigurationObject, ((ConfigurationVersionDescriptor)ConfigurationAdapter).Revision);
			ApplyConfigurationDefaults(publicConfigurationManager.PublicConfig, zalriVioInstanceDescriptor.DisplayName);
		}

		/// <summary>
		/// Each flag keeps its current configured value unless an admin lockdown template overrides
		/// it through ReadAdminFlag.
		/// </summary>
		private void ApplyAdminRestrictions() {
			PrivateConfig.AgentAdvancedSettings.IsActiveMode = ReadAdminFlag("RegulateInformationUpdatesConsole", PrivateConfig.AgentAdvancedSettings.IsActiveMode);
			PrivateConfig.AgentAdvancedSettings.ProcessDisabled = ReadAdminFlag("DisableProcessesView", PrivateConfig.AgentAdvancedSettings.ProcessDisabled);
		}

		/// <summary>
		/// Returns ConfigValue unless HasDisableLockdownRestrictions reports an override. When it
		/// does, the override is converted with Convert.ToBoolean: the integer 1 or the string
		/// "True" gives true, and 0 gives false. A value that cannot be converted is logged, and
		/// ConfigValue is returned unchanged.
		/// </summary>
		private bool ReadAdminFlag(string templateName, bool ConfigValue) {
			bool result = ConfigValue;
			object orValue;
			if (ADMFactory.HasDisableLockdownRestrictions(templateName, out orValue)) {
				try {
					result = Convert.ToBoolean(orValue);
					return result;
				} catch {
					clientLogger.Error((object)("Can't convert " + templateName + " to boolean"));
					return result;
				}
			}

			return result;
		}

		/// <summary>
		/// The default public configuration is named after the descriptor's DisplayName and already
		/// has every section filled by ApplyConfigurationDefaults.
		/// </summary>
		protected virtual void ConfigurationAdapter_CreatingDefaultInstance(object sender, CreateInstanceEventArgs<PublicConfiguration> e) {
			e.Handled = true;
			e.Instance = CreateDefaultConfiguration(zalriVioInstanceDescriptor.DisplayName);
		}

		/// <summary>
		/// Replaces only the sections that are null and keeps every section that is already set, so
		/// a second call on the same object changes nothing.
		/// </summary>
		private static void ApplyConfigurationDefaults(PublicConfiguration config, string orgName) {
			// obj is the same object as config. The folder tree, when missing, is created from
			// orgName.
			PublicConfiguration obj = config;
			cuFolderTreeConfiguration folderTree = config.FolderTree;
			obj.FolderTree = folderTree ?? cuFolderTreeConfiguration.CreateDefault(orgName);
			config.oAgentConfig = config.oAgentConfig ?? cuAgentConfig.DefaultConfig;
			config.AppLoadTimeMonitoringConfig = config.AppLoadTimeMonitoringConfig ?? AppLoadTimeConfigElement.Default;
			config.SecurityPolicyRoles = config.SecurityPolicyRoles ?? SecurityPolicyRolesCollectionConfig.Default;
			config.AgentSettings = config.AgentSettings ?? cuAgentSettings.Default;
			config.MonitorClients = config.MonitorClients ?? dorveTiaClients.Default;
			config.IncidentsConfiguration = config.IncidentsConfiguration ?? IncidentsConfiguration.Default;
			config.ColumnsLimitConfiguration = config.ColumnsLimitConfiguration ?? ColumnsLimitConfiguration.Default;
			config.ScheduleManager = config.ScheduleManager ?? ScheduleElementsManager.Default;
			// The custom incidents section starts with UserApprovedCommonConfig set to 1, unlike
			// IncidentsConfiguration.Default used a few lines above.
			config.IncidentsCustomConfiguration = config.IncidentsCustomConfiguration ?? new IncidentsConfiguration {
				UserApprovedCommonConfig = 1
			};
			config.DrillDownConfiguration = config.DrillDownConfiguration ?? new DrillDownConfiguration();
			// Both virtual expert actions sections use the constructor with (short)1, while the
			// drill-down sections use the parameterless one.
			config.VirtualExpertActionsConfiguration = config.VirtualExpertActionsConfiguration ?? new DrillDownConfiguration((short)1);
			config.DrillDownCustomConfiguration = config.DrillDownCustomConfiguration ?? new DrillDownConfiguration();
			config.VirtualExpertActionsCustomConfiguration = config.VirtualExpertActionsCustomConfiguration ?? new DrillDownConfiguration((short)1);
			config.DrillDownExpandConfiguration = config.DrillDownExpandConfiguration ?? new DrillDownConfiguration();
			config.VirtualExpertConfiguration = config.VirtualExpertConfiguration ?? VirtualExpertConfiguration.Default;
			config.AuditLogConfiguration = config.AuditLogConfiguration ?? global::Auditing.AuditingSettings.Default;
			config.ZalriVioStoreConfiguration = config.ZalriVioStoreConfiguration ?? ScriptBasedActions.ZalriVioStoreConfiguration.Default;
			config.BestPracticesSettings = config.BestPracticesSettings ?? BPSettings.Default;
			config.ClusterSites = config.ClusterSites ?? new ClusterSitesConfig();
			config.EmailTemplates = config.EmailTemplates ?? EmailTemplateConfiguration.Default;
			config.SolVEConfiguration = config.SolVEConfiguration ?? SolVEConfiguration.Default;
			config.CopBackupAndZipConfiguration = config.CopBackupAndZipConfiguration ?? COPBackupAndZipConfiguration.Default;
			config.SharedCredentials = config.SharedCredentials ?? SharedCredentialsConfig.Default;
			config.MonitorSharedConfig = config.MonitorSharedConfig ?? MonitorSharedConfig.Default;
			config.DynamicAgentConfigurations = config.DynamicAgentConfigurations ?? cuDynamicAgentConfiguration.Default;
			config.UploaderSettings = config.UploaderSettings ?? HistoricalReporting.Uploader.Settings.UploaderSettings.Default;
		}

		/// <summary>
		/// ConfigurationVersion is set to 11 before the defaults are applied, so a new
		/// configuration carries that version along with complete sections.
		/// </summary>
		public static PublicConfiguration CreateDefaultConfiguration(string orgName) {
			PublicConfiguration publicConfiguration = new PublicConfiguration {
				ConfigurationVersion = 11
			};
			ApplyConfigurationDefaults(publicConfiguration, orgName);
			return publicConfiguration;
		}

		/// <summary>
		/// Creates all three common sections fresh instead of using shared Default values, and sets
		/// UserApprovedCommonConfig to 1 on each. The virtual expert actions section uses the same
		/// (short)1 constructor as in the public defaults.
		/// </summary>
		private static CommonConfiguration CreateCommonConfigurationDefault() {
			CommonConfiguration cc = new CommonConfiguration();
			cc.IncidentsCommonConfiguration = new IncidentsConfiguration();
			cc.DrillDownCommonConfiguration = new DrillDownConfiguration();
			cc.VirtualExpertActionsCommonConfiguration = new DrillDownConfiguration((short)1);
			cc.IncidentsCommonConfiguration.UserApprovedCommonConfig = 1;
			cc.DrillDownCommonConfiguration.UserApprovedCommonConfig = 1;
			cc.VirtualExpertActionsCommonConfiguration.UserApprovedCommonConfig = 1;
			return cc;
		}
	}
}
