/*
 * Runs one synchronization pass for a single extension configuration. It first checks that the
 * environment is connected, then pulls machine records from a source chosen by connection type.
 * The records then pass through a fixed chain of commands, each resolved through the injected
 * result resolver: mapping rules, precedence filter, tree sync, folder sync, planner,
 * missing-computer handling and folder removal. Each command's output is the next one's input, so
 * the order cannot change. The resulting plan is counted, logged and sent to the approver, and
 * changes are applied only on approval. After that the configuration is written back, an audit
 * entry may be written, and telemetry is reported.
 */
namespace FolderTreeSync;

using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Commands;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Telemetry;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records.DB;

/// <summary>
/// One instance serves one extension configuration and one trigger state, both fixed at
/// construction and read by every step of RunSync.
/// </summary>
internal class FolderSyncRunner
{
	private readonly IComponentLogger _logger;

	private readonly IConfigurationService _configurationService;

	private readonly IFolderTreeExtensionApplier _extensionApplier;

	private readonly IStringListProvider _stringListProvider;

	private readonly IRecordsDB _mainSchemaDb;

	/// <summary>
	/// Set with an `as` cast, so it is null when the service provider is not that engine type.
	/// </summary>
	private paConsoleEngine _paConsoleEngine;

	private IResultResolver _commandRunner;

	private FolderTreeExtensionConfig _extensionConfig;

	private ConnectionState2 _triggeredBy;

	private ISiteMap _siteMap;

	private IFolderSyncApprover _approver;

	private ISyncReporter _telemetry;

	public FolderSyncRunner(IRecordsDB mainSchemaDb, IServiceProvider serviceProvider, IConfigurationService configurationService, IFolderTreeExtensionApplier extensionApplier, IStringListProvider stringListProvider, IResultResolver commandRunner, FolderTreeExtensionConfig extensionConfig, ConnectionState2 triggeredBy, ISiteMap siteMap, IFolderSyncApprover approver, ISyncReporter telemetry)
	{
		_mainSchemaDb = mainSchemaDb;
		_configurationService = configurationService;
		_extensionApplier = extensionApplier;
		_stringListProvider = stringListProvider;
		// The `as` cast gives null instead of throwing. WriteAuditEntry handles that case with
		// null-conditional access.
		_paConsoleEngine = serviceProvider as paConsoleEngine;
		_commandRunner = commandRunner;
		_siteMap = siteMap;
		_approver = approver;
		_telemetry = telemetry;
		_extensionConfig = extensionConfig;
		_triggeredBy = triggeredBy;
		// Every entry written through this logger gets the extension name as a property. The
		// delegate reads _extensionConfig when an entry is logged, not when the logger is built.
		_logger = new CommandLogger(ExtensionInfo.Namespace, SyncOperations.SyncOperationName, new Func<KeyValuePair<string, string>>[] { new Func<KeyValuePair<string, string>>(GetExtensionNameProperty) });
	}

	public void RunSync(string orgName)
	{
		_logger.LogDebug("Running sync (for organization \"" + orgName + "\")...");
		// Returns false both when the environment's record says it is disconnected and when no
		// record matches the ID.
		if (!IsEnvironmentConnected(_extensionConfig.ExtensionObjectId))
		{
			_logger.LogDebug("Environment '" + _extensionConfig.ExtensionName + "' is not connected. Finish operation.");
			_telemetry.ReportSyncSkipped(_extensionConfig.ExtensionName, "NotConnected");
		}
		else
		{
			(var list, var flag) = RetrieveMachines(orgName, _extensionConfig);
			// The pass stops only when the list is empty and the source did not report that all
			// machines were excluded. If everything was excluded, the later steps still run on
			// zero records.
			if (!flag && list.Count == 0)
			{
				_logger.LogDebug("No machine records from external environments have been found. Finish operation.");
				_telemetry.ReportSyncSkipped(_extensionConfig.ExtensionName, "NoMachineRecords");
			}
			else
			{
				ApplyFolderMappingRules mappingCommand = new ApplyFolderMappingRules(new ApplyFolderMappingRules.Request
				{
					MachineDetailsRecords = list,
					ExtensionConfig = _extensionConfig
				});
				// The mapped list replaces the retrieved list. Only mapped records reach the
				// precedence filter.
				List<MachineDetails> mappedRecords = _commandRunner.ResolveResult<ApplyFolderMappingRules.Result>(mappingCommand).UpdatedMachineDetailsRecords;
				PrecedenceFilter precedenceFilter = new PrecedenceFilter(new PrecedenceFilter.FilterRequest
				{
					MachineDetailsRecords = mappedRecords,
					ExtensionConfig = _extensionConfig
				});
				List<MachineDetails> filteredRecords = _commandRunner.ResolveResult<PrecedenceFilter.FilterResult>(precedenceFilter).FilteredMachineDetailsRecords;
				FolderTreeSyncProcessor treeSyncProcessor = new FolderTreeSyncProcessor(new FolderTreeSyncProcessor.SyncRequest
				{
					ExternalEnvironmentMachineRecords = filteredRecords,
					OrgName = orgName,
					ExtensionConfig = _extensionConfig
				}, _siteMap);
				// The result carries two lists: folder paths, which go to the folder sync step,
				// and computer objects, which go to the planner.
				FolderTreeSyncProcessor.SyncResult treeSyncResult = _commandRunner.ResolveResult<FolderTreeSyncProcessor.SyncResult>(treeSyncProcessor);
				List<string> folderPaths = treeSyncResult.ZalriVioComputerFolderPaths;
				List<ZalriVioSyncCandidateObject> computerObjects = treeSyncResult.ZalriVioComputerObjects;
				FolderSyncProcessor folderSyncProcessor = new FolderSyncProcessor(new FolderSyncProcessor.SyncRequest
				{
					FolderList = folderPaths,
					OrgName = orgName,
					ExtensionConfig = _extensionConfig
				}, _mainSchemaDb, _stringListProvider);
				List<ZalriVioSyncCandidateObject> folderObjects = _commandRunner.ResolveResult<FolderSyncProcessor.SyncResult>(folderSyncProcessor).ZalriVioFolderObjects;
				SyncPlanner syncPlanner = new SyncPlanner(new SyncPlanner.SyncInput
				{
					ExternalComputersTree = computerObjects,
					ExternalFoldersTree = folderObjects,
					OrgName = orgName,
					ExtensionConfig = _extensionConfig
				}, _configurationService, _stringListProvider);
				SyncPlanner.SyncResult plan = _commandRunner.ResolveResult<SyncPlanner.SyncResult>(syncPlanner);
				// The handler receives the planner's removal candidates and returns its own list
				// of machines to remove.
				MissingComputersHandler missingComputersHandler = new MissingComputersHandler(new MissingComputersHandler.SyncRequest
				{
					MachinesToRemove = plan.MachinesToRemove,
					TriggeredBy = _triggeredBy,
					OrgName = orgName,
					ExtensionConfig = _extensionConfig
				}, _paConsoleEngine.ComputersComponent, _paConsoleEngine.FolderTree, _stringListProvider);
				// From here on, this returned list is used as the removals instead of
				// plan.MachinesToRemove, both in the syncer request and in the planned counts.
				List<ComputerDetails> machinesToRemove = _commandRunner.ResolveResult<MissingComputersHandler.SyncResult>(missingComputersHandler).MachinesToRemove;
				// Gets both the handler's machines and the planner's original candidates, along
				// with the planned folder removals, and returns the folders that will actually be
				// removed.
				RemoveFoldersHandler removeFoldersHandler = new RemoveFoldersHandler(new RemoveFoldersHandler.RemovalRequest
				{
					MachinesToRemove = machinesToRemove,
					MachineCandidatesToRemove = plan.MachinesToRemove,
					FoldersToRemove = plan.FoldersToRemove,
					ExtensionConfig = _extensionConfig
				});
				RemoveFoldersHandler.RemovalResult removalResult = _commandRunner.ResolveResult<RemoveFoldersHandler.RemovalResult>(removeFoldersHandler);
				List<ObjectDescriptor> foldersToRemove = removalResult.FoldersToRemove;
				FolderTreeSyncer.SyncRequest syncRequest = new FolderTreeSyncer.SyncRequest
				{
					FoldersToAdd = plan.FoldersToAdd,
					FoldersToRemove = foldersToRemove,
					MachinesToAdd = plan.MachinesToAdd,
					MachinesToMove = plan.MachinesToMove,
					MachinesToUpdate = plan.MachinesToUpdate,
					MachinesToRemove = machinesToRemove,
					ExtensionConfig = _extensionConfig
				};
				// Counts come from the syncer request, so removals reflect the handlers' lists
				// rather than the raw plan, while totals come from the plan. For example, if the
				// plan lists 5 machines for removal and the handler returns 3, MachinesToRemove is
				// 3.
				FolderSyncCounts plannedCounts = CreatePlannedCounts(plan, syncRequest);
				_logger.LogDebug("Planned changes: " + plannedCounts.ToLogMessage());
				// A rejection, or an exception thrown by the approver, ends the pass here. No
				// changes are applied and no telemetry is sent.
				if (!IsSyncApproved(plannedCounts))
				{
					_logger.LogDebug("The sync was not approved. No changes were applied.");
				}
				else
				{
					FolderTreeSyncer folderTreeSyncer = new FolderTreeSyncer(syncRequest, _configurationService);
					FolderSyncCounts appliedCounts = _commandRunner.ResolveResult<FolderTreeSyncer.SyncResult>(folderTreeSyncer).AppliedCounts;
					// A failure here only changes the log message. The audit entry and telemetry
					// steps still run.
					if (UpdateLastSyncDateTime(_extensionConfig))
					{
						_logger.LogDebug("Sync has been run successfully!");
					}
					else
					{
						_logger.LogDebug("Sync has been run partially successful. Please check the logs to get more details.");
					}
					// An audit entry is written only when the trigger state is Disconnected.
					if (_triggeredBy == ConnectionState2.Disconnected)
					{
						WriteAuditEntry(plannedCounts, appliedCounts);
					}
					// The branch depends on planned changes, not applied ones. With zero planned
					// changes, a progress report is sent instead of a completion report.
					if (plannedCounts.ChangeCount > 0)
					{
						_telemetry.ReportSyncCompleted(_extensionConfig.ExtensionName, plannedCounts, appliedCounts);
					}
					else
					{
						_telemetry.ReportSyncProgress(_extensionConfig.ExtensionName, plannedCounts);
					}
				}
			}
		}
	}

	/// <summary>
	/// Blocks on the asynchronous insert. Any exception, including one from building the entry, is
	/// logged and not rethrown, so auditing cannot fail the sync. Returns silently when no auditing
	/// manager is reachable.
	/// </summary>
	private void WriteAuditEntry(FolderSyncCounts plannedCounts, FolderSyncCounts appliedCounts)
	{
		try
		{
			global::Auditing.Interfaces.IActionAuditingManager actionAuditingManager = _paConsoleEngine?.ActionManager?.AuditingManager;
			if (actionAuditingManager == null)
			{
				return;
			}
			global::Auditing.ActionAuditLogEntry auditEntry = CreateAuditEntry(_extensionConfig, plannedCounts, appliedCounts);
			bool flag = actionAuditingManager.InsertLogEntry(auditEntry).GetAwaiter().GetResult();
		}
		catch (Exception ex)
		{
			_logger.LogError("Failed to write the folder sync audit entry.", ex);
		}
	}

	/// <summary>
	/// "Before" values come from the plan's totals. "After" values come from FolderSyncCounts
	/// combining planned and applied counts. The per-change details use applied counts only.
	/// </summary>
	internal static global::Auditing.ActionAuditLogEntry CreateAuditEntry(FolderTreeExtensionConfig extensionConfig, FolderSyncCounts plannedCounts, FolderSyncCounts appliedCounts)
	{
		// The entry ID and the GroupId below are two separate fresh GUIDs.
		global::Auditing.ActionAuditLogEntry actionAuditLogEntry = global::Auditing.AuditEntryCreator.CreateAuditEntryWithFallback(Guid.NewGuid().ToString(), "Run Folder Sync", null, null);
		actionAuditLogEntry.GroupId = Guid.NewGuid().ToString();
		actionAuditLogEntry.ObjectGuid = extensionConfig.ExtensionObjectId;
		actionAuditLogEntry.ObjectName = extensionConfig.ExtensionName;
		actionAuditLogEntry.ObjectType = "Folder Sync";
		actionAuditLogEntry.Status = global::Auditing.ActionStatus.Completed;
		actionAuditLogEntry.IsPairedOnClient = true.ToString();
		actionAuditLogEntry.Details.Add("Extension Name", extensionConfig.ExtensionName);
		actionAuditLogEntry.Details.Add("Machines Before", plannedCounts.TotalMachinesSync);
		actionAuditLogEntry.Details.Add("Machines After", plannedCounts.MachinesAfter(appliedCounts));
		actionAuditLogEntry.Details.Add("Folders Before", plannedCounts.TotalFoldersSync);
		actionAuditLogEntry.Details.Add("Folders After", plannedCounts.FoldersAfter(appliedCounts));
		actionAuditLogEntry.Details.Add("Folders Added", appliedCounts.FoldersToAdd);
		actionAuditLogEntry.Details.Add("Folders Removed", appliedCounts.FoldersToRemove);
		actionAuditLogEntry.Details.Add("Machines Added", appliedCounts.MachinesToAdd);
		actionAuditLogEntry.Details.Add("Machines Moved", appliedCounts.MachinesToMove);
		actionAuditLogEntry.Details.Add("Machines Updated", appliedCounts.MachinesToUpdate);
		actionAuditLogEntry.Details.Add("Machines Removed", appliedCounts.MachinesToRemove);
		return actionAuditLogEntry;
	}

	/// <summary>
	/// Takes totals from the plan but takes each change count from the request lists, which may
	/// already have been narrowed by the removal handlers.
	/// </summary>
	private static FolderSyncCounts CreatePlannedCounts(SyncPlanner.SyncResult plan, FolderTreeSyncer.SyncRequest request)
	{
		return new FolderSyncCounts
		{
			TotalMachinesSync = plan.TotalMachinesSync,
			TotalFoldersSync = plan.TotalFoldersSync,
			FoldersToAdd = request.FoldersToAdd.Count,
			FoldersToRemove = request.FoldersToRemove.Count,
			MachinesToAdd = request.MachinesToAdd.Count,
			MachinesToMove = request.MachinesToMove.Count,
			MachinesToUpdate = request.MachinesToUpdate.Count,
			MachinesToRemove = request.MachinesToRemove.Count
		};
	}

	/// <summary>
	/// Any exception from the approver counts as a rejection, so a faulty approver never lets
	/// changes through.
	/// </summary>
	private bool IsSyncApproved(FolderSyncCounts plannedCounts)
	{
		try
		{
			return _approver.Approve(_extensionConfig.ExtensionName, plannedCounts);
		}
		catch (Exception ex)
		{
			_logger.LogError("The sync approval failed. The sync is rejected.", ex);
			return false;
		}
	}

	private bool IsEnvironmentConnected(string environmentId)
	{
		// Matches on ID without regard to case among "Folders" records that implement
		// IExtensionConnectionRecord, and takes the first match's IsConnected. With no match,
		// FirstOrDefault gives false.
		return _mainSchemaDb.Query(new ResourceDescriptor("Folders", RecordsDBQueryType.Records)).OfType<IExtensionConnectionRecord>().Where((IExtensionConnectionRecord record) => string.Equals(record.ID, environmentId, StringComparison.OrdinalIgnoreCase))
			.Select((IExtensionConnectionRecord record) => record.IsConnected)
			.FirstOrDefault();
	}

	/// <summary>
	/// Returns the machine list together with the source's all-excluded flag. RunSync needs that
	/// flag to tell "nothing found" apart from "everything filtered out".
	/// </summary>
	private (List<MachineDetails>, bool) RetrieveMachines(string orgName, FolderTreeExtensionConfig extensionConfig)
	{
		_logger.LogDebug("Retrieving machines...");
		SyncContext command = new SyncContext
		{
			OrgName = orgName,
			ExtensionConfig = extensionConfig
		};
		MachineFilterResult machineFilterResult = _commandRunner.ResolveResult<MachineFilterResult>(CreateMachineSource(command, extensionConfig.ConnectionType));
		bool allMachinesExcluded = machineFilterResult.AllMachinesExcluded;
		// Copies the records into a new list, which the rest of the pass works on.
		List<MachineDetails> list = machineFilterResult.MachineDetailsRecords.ToList();
		_logger.LogDebug($"Machines have been retrieved successfully ({list.Count} machines)!");
		// Writes one trace entry per machine, so trace output grows with the machine count.
		list.ForEach(LogMachineDetails);
		return (list, allMachinesExcluded);
	}

	/// <summary>
	/// Only XDSite and AzureConnection get a source. Any other connection type leaves the result
	/// null, and that null is passed to ResolveResult.
	/// </summary>
	private IResultSource<MachineFilterResult> CreateMachineSource(SyncContext context, eItemType connectionType)
	{
		IResultSource<MachineFilterResult> result = null;
		switch (connectionType)
		{
		case eItemType.XDSite:
			result = new MachineSyncTask(context, _mainSchemaDb);
			break;
		case eItemType.AzureConnection:
			result = new AzureMachineProvider(context, _mainSchemaDb);
			break;
		}
		return result;
	}

	/// <summary>
	/// Writes the single configuration back through the extension applier and blocks until it
	/// completes. An exception is logged with the extension's name and ID, and the method returns
	/// false.
	/// </summary>
	private bool UpdateLastSyncDateTime(FolderTreeExtensionConfig extensionConfig)
	{
		bool result = true;
		try
		{
			_extensionApplier.ApplyExtensionConfigs(new List<FolderTreeExtensionConfig> { extensionConfig }).GetAwaiter().GetResult();
		}
		catch (Exception exception)
		{
			string text = "Failed to set 'LastSyncDateTime' value for extension '" + extensionConfig.ExtensionName + "' (ID: " + extensionConfig.ExtensionObjectId + ").";
			_logger.LogError("event_name=ManualFolderTreeSync description='" + text + "'", exception);
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Called for each log entry, so the property always reflects the current configuration's name.
	/// </summary>
	private KeyValuePair<string, string> GetExtensionNameProperty()
	{
		return new KeyValuePair<string, string>(ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _extensionConfig.ExtensionName);
	}

	/// <summary>
	/// Uses trace level so that per-machine descriptions appear only when verbose logging is
	/// enabled.
	/// </summary>
	private void LogMachineDetails(MachineDetails machineDetails)
	{
		_logger.LogTrace(MachineDetailsExtensions.DescribeMachine(machineDetails));
	}
}
