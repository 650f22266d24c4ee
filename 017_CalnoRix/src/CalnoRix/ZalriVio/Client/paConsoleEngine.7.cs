/*
 * Handles the engine's operation and session side: it audits failed automated Script Actions,
 * turns decline reasons into user-facing text, and queues instructions on action managers. It also
 * starts or renews the cloud session, applies its license, exposes services over remoting and
 * switches the engine into monitor mode. TryStart is the central path. It guards itself with
 * activeJobCount, registers session consumers, logs in or renews CurrentSession, applies the
 * license and re-enables timers, then records the start time and raises the configuration-changed
 * handler. Service registration and lookup all go to ServiceDirector under the "engine" scope.
 */
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Components;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.PowerShellHost;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.Store.Services;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using ZalriVio.ConfigurationModels.Interface;
using System;
using System.IO;
using System.Timers;
using System.Threading;
using System.Diagnostics;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using log4net;
using Microsoft.Win32;
using global::Auditing;
using FolderTreeSync;
using License.WS.Shared.DataContracts;
using UserManagement.Promotions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Components;
using CalnoRix.ZalriVio.Client.Configuration.Scheduling;
using CalnoRix.ZalriVio.Client.Configuration.Tagging;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.ClientSecurityPolicy;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.TriggerMappers;
using CalnoRix.ZalriVio.Client.Interfaces.Models;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.Objects;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Registration;
using CalnoRix.ZalriVio.Client.Reports;
using CalnoRix.ZalriVio.Client.Ribbon.SearchBox.Queries;
using CalnoRix.ZalriVio.Client.Roles;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.ServiceLocator;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Client.Triggers;
using static CalnoRix.ZalriVio.Client.Utilities;
using CalnoRix.ZalriVio.Client.Connect;
using ZalriVio.Client.Base;
using ZalriVio.Licensing;
using AppLoadTimeTracing;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Exceptions;
using CalnoRix.ZalriVio.Communication.Models;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Database;
using CalnoRix.ZalriVio.Encryption;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.Domain;
using CalnoRix.ZalriVio.Incidents.Incidents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.Audit;
using CalnoRix.ZalriVio.Instructions.Instructions;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.OrganizationService;
using CalnoRix.ZalriVio.Params;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Store.Services.StoreService.Interface;
using CalnoRix.ZalriVio.Store.Services.StoreService.Models;
using CalnoRix.ZalriVio.Store.Services.StoreService.WcfClients;
using CalnoRix.ZalriVio.Store.Synchronization;
using CalnoRix.ZalriVio.StyleGuide;
using CalnoRix.ZalriVio.StyleGuide.Controls;
using CalnoRix.ZalriVio.StyleGuide.Controls.Grid;
using CalnoRix.ZalriVio.StyleGuide.Controls.Grid.Columns;
using CalnoRix.ZalriVio.Typing;
using static CalnoRix.ZalriVio.Utils;
using CalnoRix.ZalriVio.ServiceDiscovery.Common.Configuration;
using CalnoRix.ZalriVio.TypeMapper;
using CalnoRix.ZalriVio.WebSocket.Models;
using CalnoRix.Perf.Reporting;
using CalnoRix.Services;
using CalnoRix.Threading;
using CalnoRix.Threading.Diagnostics;
using Array = System.Array;
using paClient.Core.Models;
using CalnoRix.ZalriVio.Instructions.SBA;

namespace CalnoRix.ZalriVio.Client {
	public partial class paConsoleEngine : IServiceProvider, ISystem, IComponentDependenciesProvider, IEventLog, ICloudServicesConsumer {
		#region LogAutomatedActionError

		/// <summary>
		/// Builds an audit dictionary for a failed automated Script Action run, logs it and returns
		/// the table name taken from the instruction's SBA descriptor. The table name is an empty
		/// string when there is no instruction or its Tag is not an SBAVersion. Credentials fall
		/// back to the current Windows account; domain D and user U give "D\U".
		/// </summary>
		private string LogAutomatedActionError(ViewerErrorData viewerErrorData) {
			var auditableData = new Dictionary<string, object> {
				{ "Task Category", "Automated Action" },
				{ "Last Modified by", viewerErrorData.Action?.ActionModifier },
				{
					"Credentials",
					(string.IsNullOrEmpty(viewerErrorData.CreditionalsString)
						? $"{Environment.UserDomainName}\\{Environment.UserName}"
						: viewerErrorData.CreditionalsString)
				},
				{
					"Target Type",
					viewerErrorData.Instruction == null
						? string.Empty
						: viewerErrorData.Instruction.ExecutionContext.ToString()
				},
				{ "Target Name", viewerErrorData.TargetName }
			};
			// The User key is added only when the incident record has a non-empty user name, so
			// otherwise the key is absent rather than empty.
			if (!string.IsNullOrEmpty(viewerErrorData.Incindent.Record.UserName))
				auditableData.Add("User", viewerErrorData.Incindent.Record.UserName);
			auditableData.Add("Activity", "Script Action run");
			auditableData.Add("Object", viewerErrorData.Incindent.Record.ObjectName);
			auditableData.Add("Trigger", viewerErrorData.Incindent.Trigger.TriggerName);
			// With an instruction its InstructionInfo title is used; without one, the instruction
			// name stored on the error data.
			if (viewerErrorData.Instruction != null)
				auditableData.Add("Script Action", viewerErrorData.Instruction.InstructionInfo.Title);
			else
				auditableData.Add("Script Action", viewerErrorData.InstructionName);
			var tableName = string.Empty;
			if (viewerErrorData.Instruction != null) {
				// Only an SBAVersion tag yields an "Assigned to" entry; the descriptor's entity
				// type, cast to eEntityType, is mapped to its associated table, and that name is
				// also the method's return value.
				if (viewerErrorData.Instruction.Tag is SBAVersion sbav) {
					// TableName are the same with EntityType
					tableName = ZalriVioSchema.EntityTypeToAssociatedTableName(
						(paCommon.common.eEntityType)sbav.SBADescriptor.ExecutionDescriptor.AtomicEntityEx);
					auditableData.Add("Assigned to", tableName);
				}
			}

			if (viewerErrorData.Instruction != null) {
				auditableData.Add("Execution Context ", viewerErrorData.Instruction.ExecutionContext.ToString());
			}

			// The error entry is added after all descriptive keys.
			auditableData.Add("Error", viewerErrorData.DeclineEx);

			// Only Action and Combined operation types are written to the log, event log and audit
			// store; any other type just builds the dictionary and returns the table name.
			switch (viewerErrorData.OperationType) {
				case InstructionType.Action:
				case InstructionType.Combined:
					log.ErrorFormat("Trigger {0} SBAName {1} Error {2}", viewerErrorData.Incindent.Trigger.TriggerName,
						viewerErrorData.InstructionName, viewerErrorData.DeclineEx);


					// The audit entry wraps the dictionary in CompressableAuditObjectDetails and
					// stamps the current machine, organization and client version, using the same
					// credential fallback as the dictionary.
					var acl = new ActionAuditLogEntry {
						ShowDetailsOnly = true,
						Date = DateTime.Now,
						Origin = "Automated Actions",
						Status = ActionStatus.Error,
						RequestingComputer = $"{Environment.MachineName}.{Environment.UserDomainName}",
						RequestingUser = Environment.UserDomainName,
						Activity = "Run Script Action",
						ActionId = viewerErrorData.Action.ActionID,
						Details = new CompressableAuditObjectDetails(auditableData),
						ObjectType = viewerErrorData.Instruction?.ExecutionContext.ToString() ?? string.Empty,
						ObjectName = viewerErrorData.TargetName,
						Credentials = string.IsNullOrEmpty(viewerErrorData.CreditionalsString)
							? $"{Environment.UserDomainName}\\{Environment.UserName}"
							: viewerErrorData.CreditionalsString,
						OrganizationId = CurrentOrganizationId.ToString(),
						ZalriVioVersion = CalnoRix.ZalriVio.Utils.Version.ToString()
					};

					// operLog refers to the same object as acl, so the pairing flag and detail
					// edits below change the entry that gets inserted.
					var operLog = acl;
					operLog.IsPairedOnClient = true.ToString();

					// In the audit details the error is moved from the "Error" key to
					// "errorMessage".
					operLog.Details.Remove("Error");
					operLog.Details.Add("errorMessage", viewerErrorData.DeclineEx);
					// The event log always receives auditableData here; the audit store insert
					// happens only when an instruction exists and its InstructionInfo is marked
					// auditable.
					InstructionsAudit.Instance.LogToEventLog(auditableData); // Write Event Log
					if (viewerErrorData.Instruction != null)
						if (viewerErrorData.Instruction.InstructionInfo.IsAuditable)
							AuditingManager.InsertLogEntry(operLog);
					break;
			}

			return tableName;
		}

		#endregion

		#region private func GetAutoActionDeclineMessage

		/// <summary>
		/// Maps each decline reason to user-facing text, and any reason not listed yields
		/// "Unexpected error". The exception argument is read only for DeclineByStartProcedure,
		/// which returns the exception's message or a generic start error when it is null.
		/// </summary>
		private string GetAutoActionDeclineMessage(AutoActionDeclineReason reason, Exception ex) {
			switch (reason) {
				case AutoActionDeclineReason.DeclinedBySBASignature:
					return
						"Interactive Script Actions that prompt for parameters upon execution are not supported as automated actions. To use it for automation anyway, add default values to all parameters.";
				case AutoActionDeclineReason.DeclinedByDefaultCred:
					return
						"Interactive Script Actions which security context is Prompt upon execution are not supported as automated actions without specifying valid default shared credentials for automation.";
				case AutoActionDeclineReason.DeclinedByDefaultComputer:
					return
						"SBAs which execution context is Other Machine that prompt for executing computer upon execution are not supported as automated actions. To automate Script Actions that prompt for computer upon execution you must specify the default computer for automation inside the Script Action.";
				case AutoActionDeclineReason.DeclinedBySecurity:
					return
						"According to the security policy, this Script Action is not allowed to be used as automated action within the specified scope of this Incident Trigger.";
				case AutoActionDeclineReason.DeclineByLimitActionsForTrigger:
					return
						"The maximum number of invoked automation jobs by a single automated followup action is exceeded. The operation failed.";
				case AutoActionDeclineReason.DeclineByLicense:
					// The sales contact is read from ConsoleEdition each time this message is
					// built.
					return
						$"To use automated actions, you must have a special license. To upgrade your license, please contact { ConsoleEdition.GetSalesEmail() }.";
				case AutoActionDeclineReason.DeclineByExistment:
					return "The specified action which was supposed to run automatically doesn’t exist.";
				case AutoActionDeclineReason.DeclineByStartProcedure:
					if (ex != null) {
						return ex.Message;
					}
					else {
						return "Unexpected Error occur on Start";
					}
				case AutoActionDeclineReason.DeclineByTargetType:
					return
						"Script Actions could not be executed, because the target machine is running an unsupported operating system.";
				case AutoActionDeclineReason.DeclineByTargetExistment:
					return "Selected Machine is not connected. Select another Machine and try again.";
				case AutoActionDeclineReason.DeclineByUserAccountControl:
					return
						"Automated action execution failed run because User Account Control (UAC) is enabled on this computer which is running ZalriVio Monitor.";
				default:
					return "Unexpected error";
			}
		}

		#endregion

		#region StartAutomaticAction

		/// <summary>
		/// Returns null for a null instruction and for any type other than Action or Combined.
		/// Otherwise it creates an actions manager for the user scope with the "Automated Actions"
		/// origin and queues the instruction by ID with the given records, arguments and
		/// parameters. user is dereferenced only inside that branch.
		/// </summary>
		public Operation StartAutomaticAction(Instruction instruction, InstructionType iOperationType,
			ICollection<paRecord> selectedRecords, SbaActionParameters actionparams,
			List<SBAArgumentDescriptor> arguments, UserScope user) {
			if (instruction == null)
				return null;

			Operation operation = null;
			if (iOperationType == InstructionType.Action || iOperationType == InstructionType.Combined) {
				log.Debug("StartAutomaticAction - user scope = " + user.ToString());
				operation = CreateActionsManager(user, "Automated Actions")
					.AddOperation(instruction.ID, selectedRecords, arguments, actionparams, false, "");
			}

			return operation;
		}

		#endregion

		#region StartOperation

		/// <summary>
		/// Routes by operation type to the console action manager. Action, Combined and Script are
		/// queued by instruction ID with no arguments or parameters, while Procedure first resolves
		/// the procedure object through the instruction factory. Returns null when the procedure is
		/// not found or the type matches none of these.
		/// </summary>
		public Operation StartOperation(
			string InstructionId,
			InstructionType iOperationType,
			ICollection<paRecord> selectedRecords) {
			if (iOperationType == InstructionType.Action) {
				return consoleActionManager.AddOperation(
					InstructionId,
					selectedRecords,
					null,
					null,
					false,
					"");
			}

			if (iOperationType == InstructionType.Procedure) {
				var oP = InstructionFactory.CreateFactory().GetProcedure(InstructionId);
				if (oP != null) {
					return consoleActionManager.AddOperation(oP, selectedRecords);
				}
			}

			if (iOperationType == InstructionType.Combined || iOperationType == InstructionType.Script) {
				return consoleActionManager.AddOperation(
					InstructionId,
					selectedRecords,
					null,
					null,
					false,
					"");
			}

			return null;
		}

		#endregion

		#region global events

		#region folder focus

		/// <summary>
		/// A null folder redirects to the tree's root folder through one recursive call, or does
		/// nothing when there is no root. Otherwise the folder's path becomes the focused folder
		/// and the drill-down flag is recorded.
		/// </summary>
		public void FocusOnFolder(paTreeContainerEntityRecord oFolder, bool fromDrillDown = false) {
			if (oFolder == null) {
				if (FolderTree.RootFolder != null) {
					FocusOnFolder(FolderTree.RootFolder);
				}

				return;
			}

			folderFocusedFlag = fromDrillDown;
			sFocusedFolder = oFolder.Path;
			folderFocusedFlag = fromDrillDown;
		}

		#endregion

		#endregion

		#region public void SaveAndCacheConfiguration()

		/// <summary>
		/// Persists the public configuration; SaveConfiguration below persists the private one.
		/// </summary>
		public void SaveAndCacheConfiguration() {
			ConfigurationManager.SavePublicConfiguration();
		}

		#endregion

		#region public void SaveConfiguration()

		public void SaveConfiguration() {
			ConfigurationManager.SavePrivateConfiguration();
		}

		#endregion

		#region public void LoadSharedComponentsProviders(ZalriVioSession session)

		public void LoadSharedComponentsProviders(ZalriVioSession session) {
			ConnectSharedRepository(session);
		}

		/// <summary>
		/// Only starts syncing; ConnectSharedRepository is what gives CloudRepository its provider
		/// and the organization and user IDs.
		/// </summary>
		public void StartSyncLoopForShareRepository() {
			CloudRepository.StartSync();
		}

		/// <summary>
		/// Offline mode uses a local OfflineRepositoryProvider instead of asking the cloud director
		/// for a session-bound store service. Either way the repository is connected with the
		/// session's organization and user IDs as strings.
		/// </summary>
		private void ConnectSharedRepository(ZalriVioSession session) {
			IStoreServiceProvider storeServiceProvider = null;
			if (ConfigurationManager.IsOfflineMode) {
				storeServiceProvider = new OfflineRepositoryProvider();
			}
			else {
				storeServiceProvider = CloudDirector.Director.GetStoreService(session);
			}

			var organizationId = session.OrganizationContext.Organization.OrganizationId.ToString();
			var userId = session.AccountContext.Account.UserId.ToString();
			CloudRepository.Connect(storeServiceProvider, organizationId, userId);
		}

		#endregion

		/// <summary>
		/// Re-enables the timers that TryStart switches off before reaching this call.
		/// </summary>
		private void ApplySessionLicense(ZalriVioSession session) {
			ApplyLicenseRestrictions(session.SessionContext.License);
			TimersEnabled = true;
		}

		/// <summary>
		/// Resetting first clears earlier license state so the new license fully replaces it.
		/// Passing no promotion disables any promotion set by an earlier call. ConditionValue is
		/// converted to Int32, so a non-numeric value throws here.
		/// </summary>
		private void ApplyLicenseRestrictions(LicenseInfo license, PromotionInfo promoInfo = null) {
			RestrictionsManager.ResetLicenseInfo();
			RestrictionsManager.SetLicenseInfo(license);

			if (promoInfo != null) {
				RestrictionsManager.SetPromotionConditionValues(Convert.ToInt32(promoInfo.ConditionValue),
					promoInfo.ConditionDuration);
			}
			else {
				RestrictionsManager.DisablePromotion();
			}
		}

		#region public void ForceLog(string msg, EventLogEntryType type, int eventId, bool suppressError = true)

		/// <summary>
		/// Writes only when an event log exists, otherwise nothing happens. Exceptions are
		/// swallowed unless suppressError is false, in which case throw rethrows them with their
		/// original stack.
		/// </summary>
		public void ForceLog(string msg, EventLogEntryType type, int eventId, bool suppressError = true) {
			try {
				if (eventLog != null) {
					eventLog.ForceLog(msg, type, eventId, true);
				}
			}
			catch {
				if (suppressError == false) {
					throw;
				}
			}
		}

		#endregion

		#region private void ValidateAutoConnectSetting()

		/// <summary>
		/// Reads the disable-auto-connect value under the current user's virtual monitor key, and a
		/// missing key leaves auto-connect as it is. A value that converts to true disables
		/// auto-connect; an absent value converts to false and enables it. Conversion or registry
		/// errors are logged and swallowed.
		/// </summary>
		private void ValidateAutoConnectSetting() {
			log.DebugFormat("Init 6");
			try {
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(VirtualMonitorRegistryPath)) {
					if (key == null) {
						return;
					}

					if (Convert.ToBoolean(key.GetValue(DisableAutoConnectValueName))) {
						autoConnectDisabler.DisableAutoConnect();
					}
					else {
						autoConnectDisabler.EnableAutoConnect();
					}
				}
			} catch (Exception ex) {
				log.Error("Unexpected error occurred during Validate Disable Auto Connect.", ex);
			}
		}

		#endregion

		private void ExportConfiguredTables() {
			tableExportProvider.ExportConfiguredTables();
		}

		private static IZalriVioDataModelPerformance CreatePerformanceProxy()
		{
			return PerformanceCountersFactory.CreateInstanceProxy<IZalriVioDataModelPerformance>();
		}

		/// <summary>
		/// Clears the login state's flag that hides the configuration upgrade prompt, if a login
		/// state exists, then removes any local configuration so the central one is used.
		/// </summary>
		public void StartUsingCentralConfiguration() {
			var login = CurrentSession.SessionContext.LoginStateObject;
			if (login != null) {
				login.UpgradeConfigurationDontShow = false;
			}

			ConfigurationManager.DeleteLocalConfigurationIfExists();
		}

		/// <summary>
		/// Switches the engine into the monitor role. Errors go to the given buffer, identity comes
		/// from AD and events are denied. The monitor flag reaches the action manager, restrictions
		/// and information sources. An automated-actions queue over the console operation queue is
		/// exposed through remoting.
		/// </summary>
		public void SetEngineAsServiceMode(MonitorErrorsBuffer monitorErrorBuffer) {
			errorProvider.ErrorBuffer = monitorErrorBuffer;

			UserTokens.IdentityFromADConnection = true;
			bDenyEvents = true;
			IsMonitor = true;
			ActionManager.SetMonitorMode(IsMonitor);
			agentDeploymentProvider.SetServiceMode();
			RegisterExternalService(typeof(global::ZalriVio.PowerShell.Monitor.ICUAAQueue), new AutomatedActionsQueueManager(consoleActionManager.OperationQ));
			RestrictionsManager.IsMonitor = true;
			informationSourceEngine.IsMonitor = true;
			AlertsFactory.Current.AddAlertDispatcher(new IncidentsOfflineDispatcher(this));
			log.Info("SetEngineAsServiceMode. Added IncidentsOfflineDispatcher.");
			informationSourceManager.HasMonitorRole = true;
			PublicConfigurationPublisher.AllowConfigurationUpgrade = true;
		}

		public MonitorErrorFlags ErrorFlags => errorProvider.ErrorFlags;
		public MonitorWarningFlags WarningFlags => errorProvider.WarningFlags;

		public MonitorErrorsBuffer MonitorErrorBuffer => errorProvider.ErrorBuffer;

		#region public DateTime StartTime

		/// <summary>
		/// Returns lastSyncTime, the UTC moment OnSessionStarted last ran.
		/// </summary>
		public DateTime StartTime => lastSyncTime;

		#endregion

		public IPublicConfiguration PublicConfiguration => GetProvider<IPublicConfiguration>();

		public void SetMonitorErrorFlag(MonitorErrorFlags errorFlags, bool val) {
			errorProvider.SetErrorFlag(errorFlags, val);
		}

		public void SetMonitorWarningFlag(MonitorWarningFlags warningFlags, bool val) {
			errorProvider.SetWarningFlag(warningFlags, val);
		}

		#region GetAppDataPath

		private string GetAppDataPath() {
			// Expands to the current user's roaming AppData folder with ZalriVio appended.
			return Environment.ExpandEnvironmentVariables(@"%appdata%\ZalriVio");
		}

		#endregion

		#region OnExecuteDumpActionEvent

		/// <summary>
		/// Dump failures are logged and not rethrown, so the event raiser is not interrupted.
		/// </summary>
		private void OnExecuteDumpActionEvent(object sender, ExecuteDumpActionEvent e) {
			try {
				log.Debug($"FollowupActionsDispatcher_ExecuteDumpActionEvent {e.DumpAction.GetType()}");
				tableExportProvider.ExecuteDumpAction(e.DumpAction);
			} catch (Exception ex) {
				log.Error("Error during setting dump task.", ex);
			}
		}

		#endregion

		/// <summary>
		/// A null anywhere in the session, organization context, organization or IsSAML chain gives
		/// false.
		/// </summary>
		public bool IsOrganizationSAMLEnabled() {
			var isSAMLEnabled = false;
			var result = CurrentSession?.OrganizationContext?.Organization?.IsSAML;
			if (result != null) {
				isSAMLEnabled = result.Value;
			}

			return isSAMLEnabled;
		}

		public void InitEMailManager() {
			consoleActionManager.InitEmailManager();
		}

		/// <summary>
		/// True only when a notifier descriptor exists and reports a penalty; errors while checking
		/// are logged and read as false.
		/// </summary>
		public bool IsInIncidentsPenalty() {
			try {
				if (IncidentsDispatcher.CurrentNotifierDescriptor != null
					&& IncidentsDispatcher.CurrentNotifierDescriptor.IsInPenalty) {
					return true;
				}
			} catch (Exception ex) {
				log.Error("Error during check if incidents dispatcher is in penalty.", ex);
			}

			return false;
		}

		public void RegisterExternalService(System.Type serviceType, object service) {
			zalriVioRemoting.Register(serviceType, service);
		}

		/// <summary>
		/// Opens remoting, then publishes the runspace repository, view manager, cache view,
		/// incidents buffer, connect service and auto-connect disabler. Scheduler info is added
		/// only when the registered task factory is the concrete
		/// PartitionedTaskFactory&lt;Guid&gt;.
		/// </summary>
		public void InitRemoting() {
			log.DebugFormat("Init 7");
			zalriVioRemoting.Open();
			RegisterExternalService(typeof(IRunspaceRepository), RunspaceFactory.Repository);
			RegisterExternalService(typeof(IViewManagerService), new ViewManagerService(ViewManager, recordsDb, this)
			);
			RegisterExternalService(typeof(ICacheView), new CacheViewImplementation(recordsDb));
			RegisterExternalService(typeof(IIncidentsBuffer), new IncidentsBufferManager(IncidentsDispatcher));
			RegisterExternalService(typeof(IComputersConnectService), computersConnectService);
			RegisterExternalService(typeof(IAutoConnectDisabler), autoConnectDisabler);
			if (GetProvider<IPartitionedTaskFactory<Guid>>() is PartitionedTaskFactory<Guid> zalriVioTaskFactory)
				RegisterExternalService(typeof(IPartitionedTaskSchedulerInfo), new PartitionedTaskSchedulerInfo(zalriVioTaskFactory));
			log.DebugFormat("Init 8");
		}

		public void HandleSharedCredentialsSyncFailed(object sender, List<SharedCredentialConfigElement> creds)
		{
		}

		#region IServiceProvider Implementation

		/// <summary>
		/// Registers under the object's runtime type, so lookups must use that concrete type.
		/// </summary>
		public void RegisterService(object svc) {
			RegisterService(svc.GetType(), svc);
		}

		/// <summary>
		/// Registers a creation delegate rather than an instance, in the same "engine" scope that
		/// GetService reads.
		/// </summary>
		public void RegisterProvider<Tinterface>(Func<Tinterface> creationMethod) where Tinterface : class {
			ServiceDirector.SetService(creationMethod, true, "engine");
		}

		public void RegisterService(System.Type t, object svc) {
			ServiceDirector.SetService(t, svc, "engine");
		}

		public object GetService(System.Type serviceType) {
			return ServiceDirector.GetService(serviceType, "engine");
		}

		#endregion


		#region public event EventHandler LoginSimulated

		public event EventHandler LoginSimulated;

		#endregion

		#region public bool TryStart()

		/// <summary>
		/// The interlocked exchange makes TryStart non-reentrant. A concurrent caller sees 1 and
		/// returns false at once, and the finally block resets the guard to 0 even when an
		/// exception escapes to the caller. The first call creates a session and logs in; later
		/// calls disconnect all information sources and renew the existing session.
		/// </summary>
		public bool TryStart() {
			if (Interlocked.Exchange(ref activeJobCount, 1) != 0) {
				log.Error($"Leaving {nameof(paConsoleEngine)}.{nameof(TryStart)}() because concurrent call is already in-progress");
				return false;
			}

			try {
				SetMonitorErrorFlag(MonitorErrorFlags.Login, false);
				TimersEnabled = false;
				if (CurrentSession == null) {
					var sessionProvider = ServiceDirector.GetService<IZalriVioSessionProvider>();
					RegisterSessionServicesConsumers(sessionProvider);

					var session = sessionProvider.CreateSession();
					// Relays the provider's LoginSimulated event through the engine's own
					// LoginSimulated event.
					sessionProvider.LoginSimulated += OnLoginSimulatedRelay;
					CurrentSession = session;
					session.Login();
					recordsDb.IsPrivateCloud = CurrentSession.IsPrivateCloud;
				} else {
					informationSourceManager.DisconnectAll(null, false);
					CurrentSession.RenewSession();
				}

				ApplySessionLicense(CurrentSession);

				StartPowerShellServices();

				OnSessionStarted();
			} finally {
				Interlocked.Exchange(ref activeJobCount, 0);
			}

			return true;
		}

		#endregion

		/// <summary>
		/// Records the UTC start, then notifies the configuration-changed handler when one is
		/// attached.
		/// </summary>
		private void OnSessionStarted() {
			lastSyncTime = DateTime.UtcNow;
			if (configurationChangedHandler != null) {
				configurationChangedHandler(this, EventArgs.Empty);
			}
		}

		#region OnLoginSimulatedRelay

		private void OnLoginSimulatedRelay(object sender, EventArgs e) {
			if (LoginSimulated != null) {
				LoginSimulated(this, null);
			}

			return;
		}

		#endregion

		#region RegisterSessionServicesConsumers

		/// <summary>
		/// An ArgumentException from adding consoleServices is ignored so registration continues;
		/// the same exception from any later consumer propagates to TryStart.
		/// </summary>
		private void RegisterSessionServicesConsumers(IZalriVioSessionProvider sessionProvider) {
			try {
				sessionProvider.AddServicesConsumer(consoleServices);
			} catch (ArgumentException) {
			}

			sessionProvider.AddServicesConsumer(MasterSvc);				
			sessionProvider.AddServicesConsumer(ConfigurationManager);
			sessionProvider.AddServicesConsumer(IncidentsDispatcher);
			sessionProvider.AddServicesConsumer(UIManager);
			sessionProvider.AddServicesConsumer(analyticProvider);
			// Each type in consumerTypes is resolved through ServiceDirector; unresolved types are
			// skipped and resolved instances are passed through an as cast to
			// ICloudServicesConsumer.
			foreach (var svc in consumerTypes) {
				var servicesProvider = ServiceDirector.GetService(svc);
				if (servicesProvider != null) {
					sessionProvider.AddServicesConsumer(servicesProvider as ICloudServicesConsumer);
				}
			}

			// The engine itself is registered last, after all other consumers.
			sessionProvider.AddServicesConsumer(this);
		}

		#endregion
	}
}
