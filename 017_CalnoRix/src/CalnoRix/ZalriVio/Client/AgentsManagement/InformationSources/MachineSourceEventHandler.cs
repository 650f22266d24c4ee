/*
 * Manages the record-database side of agent information sources. SetupSource attaches snapshot,
 * event, close, reconnect, error and process-channel callbacks to a source, and each callback
 * turns agent record data into a record-database transaction. A snapshot adds the channel, writes
 * the machine row and bulk-adds sessions, processes, disks, services and extension tables. Each
 * later event batch is grouped by event type, put in a fixed order and applied in one transaction;
 * after the commit, pending published application names are retried and the Citrix license usage
 * record is refreshed. Close and reconnect remove the records tracked in the connectivity state,
 * and close also resets the computer view row and drops the channel. Instance fields (pending
 * names, outbound dates, last license service name) are shared by every source wired through one
 * instance.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using FolderTreeSync;
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Citrix.Extensions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Agentless;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.EventLog;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixLicensing;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.Helpers.ComputerModel;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Modules.Repository.AuditRecords;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Citrix;
using CalnoRix.ZalriVio.Client.Records.CustomManagementProtocol;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.ScriptExecution.Outbound.Interfaces;
using CalnoRix.ZalriVio.Client.ScriptExecution.Outbox;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Fluxshell.Records.Summary;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using static System.Extensions;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;
using RecordEventType = PRINENOR.Package.RecordEventType;


namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    /// <summary>
    /// The collaborators are supplied by the constructor, while the dictionaries and timestamps
    /// below are mutable state shared by all callbacks. Because event batches, snapshots and close
    /// callbacks may come from different sources, the concurrent dictionary and the lock around
    /// outboundConnectionDates are the only explicit synchronization in the class.
    /// </summary>
    public class MachineSourceEventHandler
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IRecordsDB recordsDB;
        private readonly IInformationSourceEngine engine;
        private readonly IEventLogController eventLogController;
        /// <summary>
        /// When false, AddRecords skips any incoming process record whose iPID is 0.
        /// </summary>
        private readonly bool includeSystemIdleProcess;
        /// <summary>
        /// Used once per snapshot, before the Status and ConnectionType properties are written into
        /// the machine data.
        /// </summary>
        private readonly BaseWeightCalculator weightCalculator;
        /// <summary>
        /// Invalidated after each committed snapshot, event batch or close; the agent is removed
        /// from it on close and on reconnect.
        /// </summary>
        private readonly IMonitorWeightServiceManager monitorWeightServiceManager;
        private readonly ITreeItemUpdateDispatcher treeItemUpdateDispatcher;
        /// <summary>
        /// Its Object is read for each Events record and passed to the event log controller's
        /// filter.
        /// </summary>
        private readonly IAgentEventLogSettingsComponent agentEventLogSettingsComponent;
        /// <summary>
        /// Keyed by the computer tree item's ObjectGuid, with the UTC time of the last queued
        /// LastOutboundConnectionDate update as the value. It is read and written only inside lock
        /// (outboundConnectionDates), in UpdateOutboundConnectionDate.
        /// </summary>
        private readonly Dictionary<string, DateTime> outboundConnectionDates = new Dictionary<string, DateTime>();
        /// <summary>
        /// Built in the constructor over the same recordsDB; AddRecords passes it the collected
        /// CitrixConnectionFailureLog rows once the other records have been handled.
        /// </summary>
        private readonly CitrixConnectionFailureLogHelper citrixConnectionFailureLogProcessor;
        private readonly ILicenseUsageService licenseUsageService;

        /// <summary>
        /// If <c>paProcessRecord</c> with published application name found, it is
        /// removed from this dictionary (and published application name is set).
        /// </summary>
        /// <remarks>
        /// Key: point id (uniquely identifies a process within this console instance)
        /// Value: if the record exists in this dictionary, it was seen but not resolved yet
        /// (waiting for published application name)
        /// </remarks>
        private readonly ConcurrentDictionary<string, bool> recordsWithPendingPublishedAppName =
            new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Last time when <c>recordsWithPendingPublishedAppName</c> was processed.
        /// Dictionary is re-checked in each machine web socket data events, but this adds some limit.
        /// </summary>
        /// <remarks><c>null</c>: never processed yet</remarks>
        private DateTimeOffset? lastTimeOfPublishedAppNameEnrichment;

        /// <summary>
        /// Holds the ComputerName of the last Citrix Licenses record added, and only that one, so a
        /// later license record replaces an earlier one. RemoveMachineFromRecordDb unregisters this
        /// name from the license usage service and clears the field.
        /// </summary>
        private string lastReceivedLicenseServiceFqdn;

        /// <summary>
        /// Only treeItemUpdateDispatcher, agentEventLogSettingsComponent and licenseUsageService
        /// are null-checked here. A null eventLogController is tolerated, because AddRecords then
        /// skips console-side event filtering.
        /// </summary>
        public MachineSourceEventHandler(IRecordsDB recordsDB,
          IInformationSourceEngine engine,
          IEventLogController eventLogController,
          bool includeSystemIdleProcess,
          BaseWeightCalculator weightCalculator,
          IMonitorWeightServiceManager monitorWeightServiceManager,
          ITreeItemUpdateDispatcher treeItemUpdateDispatcher,
          IAgentEventLogSettingsComponent agentEventLogSettingsComponent,
          ICitrixClusterQueryDataProvider citrixClusterQueryDataProvider,
          ILicenseUsageService licenseUsageService)
        {
            this.recordsDB = recordsDB;
            this.engine = engine;
            this.eventLogController = eventLogController;
            this.includeSystemIdleProcess = includeSystemIdleProcess;
            this.weightCalculator = weightCalculator;
            this.monitorWeightServiceManager = monitorWeightServiceManager;
            this.treeItemUpdateDispatcher = treeItemUpdateDispatcher ?? throw new ArgumentNullException(nameof(treeItemUpdateDispatcher));
            this.agentEventLogSettingsComponent = agentEventLogSettingsComponent ?? throw new ArgumentNullException(nameof(agentEventLogSettingsComponent));
            // The failure-log helper is given the same recordsDB, so it resolves records against
            // the database this handler writes to.
            this.citrixConnectionFailureLogProcessor = new CitrixConnectionFailureLogHelper(citrixClusterQueryDataProvider, recordsDB);
            this.licenseUsageService = licenseUsageService ?? throw new ArgumentNullException(nameof(licenseUsageService));
        }

        /// <summary>
        /// Copied into every MachineResourceCreationParam by CreateRecord, so an override changes
        /// the computer type of every machine resource record built here.
        /// </summary>
        public virtual ComputerType ComputerType => ComputerType.WinX64;

        /// <summary>
        /// Raised at the end of OnClose, and only after the disconnect transaction has committed
        /// without an exception.
        /// </summary>
        public event EventHandler<MachineRecordEventArgs> ComputerDisconnected;

        /// <summary>
        /// Each lambda captures this call's state, source, request and computer, so one handler
        /// instance can serve several sources. The snapshot callback completes request with
        /// SetResult, and source errors go to request.SetFailed.
        /// </summary>
        public void SetupSource(AgentConnectivityState state, AgentInformationSource source, InformationSourceTask request)
        {
            // Read once here and passed to every callback, instead of reading state.Computer again
            // inside each callback.
            var computer = state.Computer;

            // The fluent chain registers each callback on the source; snapshot, events, close and
            // reconnect callbacks each create and commit their own transaction.
            var informationSource = source.OnSnapshot(snapshot => this.OnSnapshot(snapshot, state, source, request, computer))
              .OnEvents(events => this.HandleEvents(events, state, computer))
              .OnClose(() => this.OnClose(state, source, computer))
              .OnReconnecting(() => this.OnReconnecting(state, computer))
              .OnError(request.SetFailed);

            // Registered separately from the chain above; when it fires, only the computer's
            // process records are removed.
            source.OnProcessChannelDissconnected(() => OnProcessChannelDisconnected(state, computer));
        }

        /// <summary>
        /// Time of the last pass in TryRefreshPublishedAppNamesOnRejectedProcesses, used to limit
        /// passes to one per minute.
        /// </summary>
        private DateTimeOffset? LastTimeOfPublishedAppNameEnrichment
        {
            get => lastTimeOfPublishedAppNameEnrichment;
            set => lastTimeOfPublishedAppNameEnrichment = value;
        }

        /// <summary>
        /// Called only for outbound connections during a snapshot, before IsConnectionBroken is
        /// cleared. When the flag is still set from OnReconnecting, existing computer-down
        /// incidents are updated as reconnected; otherwise their connection state is updated.
        /// </summary>
        private void TryUpdateBrokenConnectedIncident(paMachineRecord computer)
        {
            // The as-cast and the ?. operators make this a no-op when the registered ISystem is
            // not a paConsoleEngine or has no triggers observer.
            var triggersObserver = (CalnoRix.Services.ServiceDirector.GetService<ISystem>() as paConsoleEngine)?.TriggersObserver;

            if (computer.IsConnectionBroken)
            {
                triggersObserver?.UpdateExistingComputerDownContinuedIncidentsAfterReconnect(computer);
            }
            else
            {
                triggersObserver?.UpdateNewConnectionStateForComputerDownContinuedIncidents(computer);
            }
        }

        /// <summary>
        /// Runs inside OnClose's Connectivity transaction. The steps run in this order: unregister
        /// the license service, remove all tracked records, queue a reset of the computer view row,
        /// reset connectivity and remove the channel. Nothing is committed here; the caller
        /// commits.
        /// </summary>
        private void RemoveMachineFromRecordDb(AgentConnectivityState state, DBTransaction transaction)
        {
            // Clearing the field after removal means a second close does not unregister the same
            // license service again.
            if (lastReceivedLicenseServiceFqdn != null)
            {
                licenseUsageService.RemoveLicenseService(lastReceivedLicenseServiceFqdn);
                lastReceivedLicenseServiceFqdn = null;
            }

            // ConnectedRecords yields (table name, record id) pairs, and each pair is removed with
            // the same third argument, true, that Delete events use.
            foreach (var entry in state.ConnectedRecords)
            {
                transaction.RemoveRecord(entry.Item1, entry.Item2, true);
            }

            // The reset happens only when a ComputerView association observer exists and holds an
            // association for this computer; otherwise the row is left as is.
            if (recordsDB.AssociationManager.TryGetObserver("ComputerView", out var observer))
            {
                var association = observer.FindAssociation(state.Computer.ID);
                if (association != null)
                {
                    // The tree item update supplies the table name and record id of the computer's
                    // view row, and the reset update targets that same row.
                    var computerViewUpdate = state.Computer.CreateTreeItemUpdate();
                    var computerViewRecordResetUpdate = new ZalriVioRecordData(computerViewUpdate.TableName, computerViewUpdate.RecordId);
                    var ownerRecord = association.GetOwnerInfo();
                    // The owner's Index selects both its item options and its bit in each field's
                    // feed mask.
                    var computerViewOptions = observer.GetAssociationItemsOptions()[ownerRecord.Index];
                    foreach (var property in state.Computer.Properties.Values)
                    {
                        var descriptor = property.MetaData;
                        // Virtual, internal and scoring columns are never reset.
                        if (descriptor.IsVirtual || descriptor.InternalProperty || descriptor.IsScoringColumn)
                        {
                            continue;
                        }
                        // A field missing from FieldsFeedMask leaves the mask at 0 and is skipped.
                        // For example, owner index 2 gives fieldOwnerMask 1 << 2 = 4; a feed mask
                        // of 5 (binary 101) ANDs to 4 and the field is reset, while a mask of 3
                        // (binary 011) ANDs to 0 and the field is skipped.
                        computerViewOptions.FieldsFeedMask.TryGetValue(property.PropertyName, out var fieldFeedMask);
                        var fieldOwnerMask = 1 << ownerRecord.Index;
                        if ((fieldFeedMask & fieldOwnerMask) == 0)
                        {
                            continue;
                        }

                        // Counter fields are set to PerfData.Reset; any other field gets a fresh
                        // cache object from its adapter, created in the context of the owner
                        // record.
                        if (descriptor.IsCounter)
                        {
                            computerViewRecordResetUpdate.AddOrUpdateProperty(property.PropertyName, PerfData.Reset);
                        }
                        else
                        {
                            computerViewRecordResetUpdate.AddOrUpdateProperty(property.PropertyName, descriptor.Adapter.CreateCacheObject(property.MetaData, new RecordCacheCreationContext(ownerRecord.Record)));
                        }
                    }

                    // Values from the tree item update replace the reset value only for fields
                    // already in the reset set, so tree item properties this owner does not feed
                    // are never added to the update.
                    foreach (var p in computerViewUpdate.Properties)
                    {
                        if (computerViewRecordResetUpdate.Properties.ContainsProperty(p.PropertyName))
                        {
                            computerViewRecordResetUpdate.AddOrUpdateProperty(p.PropertyName, p.Value);
                        }
                    }
                    transaction.Update(computerViewRecordResetUpdate);
                }
            }

            // The connectivity reset and channel removal come after the record removals and row
            // update have been queued in the same transaction.
            state.Computer.ResetConnectivity();
            transaction.RemoveChannel(state.Computer.oGuid);
        }

        /// <summary>
        /// Each event batch gets one SourceUpdates transaction. The weight invalidation and both
        /// refreshes run only after a successful commit, and each refresh uses its own transaction
        /// and catches its own errors. An exception from OnEvents or the commit is reported to
        /// stats, logged and rethrown, so the refreshes are skipped for that batch.
        /// </summary>
        private void HandleEvents(RecordEventCollection events, AgentConnectivityState state, paMachineRecord computer)
        {
            try
            {
                var transaction = recordsDB.CreateTransaction(computer.oGuid, DBTransactionType.SourceUpdates);
                OnEvents(events, state, transaction);
                transaction.Commit();
                monitorWeightServiceManager.Invalidate();
                TryRefreshPublishedAppNamesOnRejectedProcesses(state);
                TryRefreshCitrixLicenseRecord(state);
            }
            catch (Exception e)
            {
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent(
                  "OnEventsError", "MachineSourceEventHandler", null,
                  new Tuple<string, object>("Exception", e));
                log.Error("An error occurred while handling computer events.", e);
                throw;
            }
        }

        /// <summary>
        /// Applies one batch of record events to the caller's transaction, then updates the
        /// outbound connection date. It does not commit; HandleEvents does.
        /// </summary>
        private void OnEvents(RecordEventCollection events, AgentConnectivityState state, DBTransaction transaction)
        {
            try
            {
                // Events are grouped by type, and the groups are ranked AddBulk 0, Add 1,
                // AddBulkRestricted 2, Update 3, Delete 4, UpdateAndAdd 5, with unknown types
                // last. Within a group, records are sorted by table with RecordOrderComparer. For
                // example, a batch holding a process Delete and a session Add handles the Add
                // group first. OrderBy is stable, so records from the same table keep their
                // arrival order.
                foreach (var eventGroup in events.Events
                  .GroupBy(e => e.EventType, e => e.Data)
                  .OrderBy(g => RecordOrderComparer.GetEventTypeRank(g.Key))
                  .ToDictionary(g => g.Key, g => g.OrderBy(r => r, new RecordOrderComparer(g.Key))))
                {
                    var eventType = eventGroup.Key;
                    switch (eventType)
                    {
                        // Add and AddBulk share a path; only AddBulk sets
                        // ignoreExistingRecordOnConflict to true.
                        case RecordEventType.Add:
                        case RecordEventType.AddBulk:
                            AddRecords(transaction, state, eventGroup.Value, eventType == RecordEventType.AddBulk);
                            break;
                        case RecordEventType.Update:
                            foreach (var update in eventGroup.Value)
                            {
                                transaction.Update(update);
                            }
                            break;
                        // For Processes, the record id always leaves the pending published-name
                        // set first. A process that is no longer in recordsDB is then skipped, so
                        // nothing is queued for it. Any other table, or an existing process, gets
                        // the update applied, is then removed with the third argument false
                        // (Delete uses true) and is dropped from the state's tracking.
                        case RecordEventType.UpdateAndAdd:
                            foreach (var update in eventGroup.Value)
                            {
                                if (update.TableName == "Processes")
                                {
                                    bool processRemoved;
                                    var processRemovedAttempt = recordsWithPendingPublishedAppName.TryRemove(update.RecordId, out processRemoved);
                                }
                                if ((recordsDB.GetRecord(update.TableName, update.RecordId) != null) || update.TableName != "Processes")
                                {
                                    transaction.Update(update);
                                    transaction.RemoveRecord(update.TableName, update.RecordId, false);
                                    state.RemoveRecord(update.TableName, update.RecordId);
                                }
                            }
                            break;
                        // Deleted records are removed from both the transaction and the state's
                        // tracking, so close and reconnect do not try to remove them again.
                        case RecordEventType.Delete:
                            foreach (var update in eventGroup.Value)
                            {
                                transaction.RemoveRecord(update.TableName, update.RecordId, true);
                                state.RemoveRecord(update.TableName, update.RecordId);
                            }
                            break;
                        // Records whose id already exists in recordsDB become updates; the rest
                        // are added together as a bulk add that ignores conflicts. For example,
                        // two process records of which one already exists give one Update and one
                        // add.
                        case RecordEventType.AddBulkRestricted:
                            List<ZalriVioRecordData> recordsToAdd = new List<ZalriVioRecordData>();
                            foreach (var update in eventGroup.Value)
                            {
                                paRecord record = recordsDB.GetRecord(update.TableName, update.RecordId);
                                if (record != null)
                                {
                                    log.Debug($"{eventType.ToString()} - Adding record {record.ID} of type {record.EntityType} - id is already in recordsDB");
                                    transaction.Update(update);
                                }
                                else
                                {
                                    recordsToAdd.Add(update);
                                }
                            }
                            AddRecords(transaction, state, recordsToAdd, true);
                            break;
                    }
                }
                // This runs after every batch that completes without an exception, including a
                // batch in which no group matched a case.
                UpdateOutboundConnectionDate(state);
            }
            catch (Exception e)
            {
                // Logged here and rethrown to HandleEvents, which logs the error again and reports
                // it to stats.
                log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Looks for new rejected process records and updates published application names for them (if possible).
        /// </summary>
        private void TryRefreshPublishedAppNamesOnRejectedProcesses(AgentConnectivityState state)
        {
            try
            {
                // The pass returns at once when no process is waiting for a name.
                if (!recordsWithPendingPublishedAppName.Any())
                    return;

                // The pass runs at most once per minute for the whole instance. For example, with
                // the last pass at time t, a batch at t+40 s is skipped and a batch at t+61 s
                // runs.
                if (LastTimeOfPublishedAppNameEnrichment.HasValue &&
                    DateTimeOffset.UtcNow - LastTimeOfPublishedAppNameEnrichment < TimeSpan.FromMinutes(1))
                    return;

                // The timestamp is set before any work, so a pass that fails also waits a full
                // minute before the next try.
                LastTimeOfPublishedAppNameEnrichment = DateTimeOffset.UtcNow;

                // One non-machine transaction collects every name found in this pass and is
                // committed once at the end.
                var transaction = recordsDB.CreateTransaction(DBTransactionType.None);

                // ToList takes a copy of the keys, so entries can be removed from the concurrent
                // dictionary during the loop.
                foreach (var recordId in recordsWithPendingPublishedAppName.Keys.ToList())
                {
                    // A process that is no longer in the database is dropped from the pending set
                    // for good.
                    var processRecord = recordsDB.GetRecord("Processes", recordId) as paProcessRecord;
                    if (processRecord == null)
                    {
                        log.Debug($"[PublishedApps][{state.Computer.sName}] Process is missing in DB: recordId={recordId}");
                        recordsWithPendingPublishedAppName.TryRemove(recordId, out bool _);
                        continue;
                    }

                    // Only an int root PID is retried. An entry without one stays pending and is
                    // logged again on each pass.
                    object publishedAppRootPid = processRecord.GetPropertyValue("PublishedAppRootPID");
                    if (publishedAppRootPid is int)
                    {
                        var rootPid = (int)publishedAppRootPid;

                        log.Debug($"[PublishedApps][{state.Computer.sName}] Retrying for process: pid={processRecord.iPID} recordId={recordId}");

                        // On failure the entry stays in the set, so the next pass tries again.
                        if (!TryGetPublishedAppName(state, rootPid, processRecord.SessionRecord, out string publishedAppName))
                        {
                            log.Debug($"[PublishedApps][{state.Computer.sName}] Retry failed for process: pid={processRecord.iPID} recordId={recordId}");
                            continue;
                        }

                        log.Debug($"[PublishedApps][{state.Computer.sName}] Retry succeeded for process: pid={processRecord.iPID} recordId={recordId} appName='{publishedAppName}'");
                        // The update carries the process's current record data plus the resolved
                        // PublishedAppName.
                        var updateRecordData = processRecord.GetRecordData();
                        updateRecordData.AddOrUpdateProperty("PublishedAppName", publishedAppName);
                        transaction.Update(updateRecordData);

                        recordsWithPendingPublishedAppName.TryRemove(recordId, out bool _);
                    }
                    else
                    {
                        log.Debug($"[PublishedApps][{state.Computer.sName}] Process does not have PublishedAppRootPID filled: pid={processRecord.iPID} recordId={recordId}");
                    }
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so HandleEvents goes on to the license
                // refresh.
                log.Error($"[PublishedApps][{state.Computer.sName}] Failed to fill published application names for processes", ex);
            }

        }

        /// <summary>
        /// Requests license usage from the service retriever periodically and updates license records
        /// when there is a license usage value retrieved for a particular license service.
        /// </summary>
        private void TryRefreshCitrixLicenseRecord(AgentConnectivityState state)
        {
            try
            {
                // Item2 of the first tracked Citrix Licenses entry is both the record id and the
                // FQDN. Without such an entry, or without a matching record in the database,
                // nothing is written.
                string fqdn = state.ConnectedRecords.FirstOrDefault(t => t.Item1 == "Citrix Licenses")?.Item2;

                if (fqdn == null)
                {
                    return;
                }

                paRecord citrixLicenseRecord = recordsDB.GetRecord("Citrix Licenses", fqdn);
                if (citrixLicenseRecord == null)
                {
                    return;
                }

                string licenseInUseStringKey = "ctxLicenseInUse";
                string licenseDataDateUpdatedStringKey = "UsageUpdateTimeUtc";
                string licensePoolStringKey = "ctxLicensePool";
                string licenseUsagePrecentStringKey = "ctxLicensesUsedPrecent";

                // The license record's ComputerName is the key used with the license usage
                // service; AddNewCitrixLicenseRecordToLicensingService registers the same key.
                string license = citrixLicenseRecord.GetPropertyValue("ComputerName") as string;
                var licenseData = new ZalriVioRecordData("Citrix Licenses", fqdn);

                // The pool size is the current value of the ctxCount counter, truncated to int; a
                // missing counter gives 0.
                int licensePool = (int)((citrixLicenseRecord.GetPropertyValue("ctxCount") as PerfData)?.fCurrentValue ?? 0f);
                // Usage is written only when the service has a value and the pool is not 0, which
                // also keeps CalculatePercent from dividing by zero. For example, pool 100 and
                // usage 37 give ctxLicenseInUse 37, ctxLicensePool 63 (the remaining count),
                // percent 37 and the usage timestamp. Usage 120 on a pool of 100 gives -20 and
                // 120.
                if (licenseUsageService.TryGetLicenseUsage(license, out LicenseUsage licenseUsage) && licensePool != 0)
                {
                    licenseData.AddOrUpdateProperty(licenseInUseStringKey,
                      new PerfCounterUpdateRequest(licenseUsage.UsageCount, String.Empty));

                    licenseData.AddOrUpdateProperty(licensePoolStringKey,
                      new PerfCounterUpdateRequest(licensePool - licenseUsage.UsageCount, String.Empty));

                    licenseData.AddOrUpdateProperty(licenseUsagePrecentStringKey,
                      new PerfCounterUpdateRequest(CalculatePercent(licenseUsage.UsageCount, licensePool), String.Empty));

                    licenseData.AddOrUpdateProperty(licenseDataDateUpdatedStringKey, licenseUsage.LastUpdatedUtc);
                }
                else
                {
                    // The three counters become NA, and UsageUpdateTimeUtc is left unchanged.
                    licenseData.AddOrUpdateProperty(licenseInUseStringKey, PerfData.NA);
                    licenseData.AddOrUpdateProperty(licenseUsagePrecentStringKey, PerfData.NA);
                    licenseData.AddOrUpdateProperty(licensePoolStringKey, PerfData.NA);
                }

                // The update uses its own non-machine transaction, separate from the batch
                // transaction HandleEvents has already committed.
                var transaction = this.recordsDB.CreateTransaction(DBTransactionType.None);
                transaction.Update(licenseData);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed license refresh does not fail the
                // event batch.
                log.Error($"[CitrixLicensing][{state.Computer.sName}] Failed to refresh license usage", ex);
            }
        }

        /// <summary>
        /// Divides in double and truncates toward zero when casting, so 1 of 3 gives 33 and 2 of 3
        /// gives 66. The only caller in this class passes a non-zero pool.
        /// </summary>
        internal static int CalculatePercent(int licenseUsageCount, int licensePool) =>
          (int)(((double)licenseUsageCount / licensePool) * 100);

        /// <summary>
        /// Returns true in two cases: the root process already has a PublishedAppName, which is
        /// copied, or the hash of its executable path is found in the session's hash list, and the
        /// name at the same index is returned. Any other outcome sets publishedAppName to null,
        /// returns false and logs the reason at debug level.
        /// </summary>
        private static bool TryGetPublishedAppName(AgentConnectivityState state, int rootPid, paSessionRecord sessionRecord, out string publishedAppName)
        {
            publishedAppName = null;

            // The root process is looked up by PID in the connectivity state, not in recordsDB.
            paProcessRecord processRecord = state.GetProcessRecord(rootPid);
            if (processRecord == null)
            {
                log.Debug($"[PublishedApps][{state.Computer.sName}] Root process is missing for pid={rootPid}");
                return false;
            }

            // Reusing a name already on the root process means every child of that root gets the
            // same name without another hash lookup.
            string existingAppName = processRecord.GetPropertyValue("PublishedAppName") as string;
            if (existingAppName != null)
            {
                publishedAppName = existingAppName;
                return true;
            }

            // The root process's executable path is what gets hashed and matched.
            string publishedAppPath = processRecord.GetPropertyValue("sEXEName") as string;
            if (String.IsNullOrEmpty(publishedAppPath))
            {
                log.Debug($"[PublishedApps][{state.Computer.sName}] Executable path is not filled for root process with pid={rootPid}");
                return false;
            }

            // Both session properties must be non-empty; the two lists built from them are read as
            // parallel lists.
            string applicationsInUseForSession = sessionRecord.GetPropertyValue("xdApplicationsInUse") as string;
            if (String.IsNullOrEmpty(applicationsInUseForSession))
            {
                log.Debug($"[PublishedApps][{state.Computer.sName}] Applications in use are not filled for session recordId={sessionRecord.ID}");
                return false;
            }

            string hashesOfApplicationExecutablePaths = sessionRecord.GetPropertyValue("xdPublisheAppsHashesOfExecutablePaths") as string;
            if (String.IsNullOrEmpty(hashesOfApplicationExecutablePaths))
            {
                log.Debug($"[PublishedApps][{state.Computer.sName}] Hashes of executable paths are not filled for session recordId={sessionRecord.ID}");
                return false;
            }

            /*
             * paSessionRecord.xdApplicationsInUse holds the names of the applications in use,
             * split at CRLF characters.
             * paSessionRecord.xdPublisheAppsHashesOfExecutablePaths
             * contains hashes of full paths to executables in xdApplicationsInUse.
             * We find an index of the root process sEXEName hash in paSessionRecord.xdPublisheAppsHashesOfExecutablePaths
             * and refer to paSessionRecord.xdApplicationsInUse to find the corresponding name.
             */
            List<string> appsInUseForSession = applicationsInUseForSession.Split(new[] { "\r\n" }, StringSplitOptions.None).ToList();
            // Splitting with StringSplitOptions.None keeps empty entries, so a trailing CRLF adds
            // one more name. For example, "A\r\nB\r\n" gives three names, which would then fail
            // the count check against two hashes.
            List<string> appHashesOfExecutablePaths = hashesOfApplicationExecutablePaths.SplitCitrixApplicationPathHashes().ToList();

            // The lists pair by index, so any difference in count makes the pairing meaningless
            // and the lookup is abandoned.
            if (appsInUseForSession.Count != appHashesOfExecutablePaths.Count)
            {
                log.Debug($"[PublishedApps][{state.Computer.sName}] Applications count mismatch ({appsInUseForSession.Count} != {appHashesOfExecutablePaths.Count}) for session recordId={sessionRecord.ID}");
                return false;
            }

            // Matching uses exact string equality with IndexOf, and the first match wins. For
            // example, names "Word\r\nExcel" with hashes [h1, h2] and a root path hashing to h2
            // give index 1, so the result is "Excel".
            string publishedAppPathHash = publishedAppPath.GetCitrixApplicationPathHash();

            int indexInApplicationList = appHashesOfExecutablePaths.IndexOf(publishedAppPathHash);
            if (indexInApplicationList < 0)
            {
                log.Debug($"[PublishedApps][{state.Computer.sName}] Published application was not found in session recordId={sessionRecord.ID} appPath='{publishedAppPath}'");
                return false;
            }

            publishedAppName = appsInUseForSession[indexInApplicationList];
            return true;
        }

        /// <summary>
        /// Three cases are handled. A clean close clears the last error and sets Disconnected with
        /// no connection type. A fault that the engine does not call a legitimate deployment
        /// disconnect records the error and sets Error, keeping the current connection type. A
        /// legitimate deployment fault leaves the computer state alone. In every case the database
        /// cleanup below still runs.
        /// </summary>
        private void OnClose(AgentConnectivityState state, AgentInformationSource source, paMachineRecord computer)
        {
            try
            {
                if (!source.IsFaulted)
                {
                    computer.sLastError = null;
                    state.UpdateComputerState(computer, eClientState.Disconnected, ConnectionType.None);
                }
                else if (!engine.IsLegitDeploymentDisconnect(state, source.FaultException))
                {
                    state.SetLastError(source.FaultException);
                    state.UpdateComputerState(computer, eClientState.Error, state.ConnectionType);
                }
                log.DebugFormat("Updating DB due to disconnected computer (name={0} id={1})", computer.sName,
                  computer.oGuid);
                // Connectivity transaction scoped to this computer, committed only after
                // RemoveMachineFromRecordDb has queued all its changes.
                var transaction = recordsDB.CreateTransaction(computer.oGuid, DBTransactionType.Connectivity);
                RemoveMachineFromRecordDb(state, transaction);
                // The agent is removed from the weight manager before the commit, and the manager
                // is invalidated only after the commit succeeds.
                monitorWeightServiceManager.RemoveAgent(computer.ObjectGuid);

                transaction.Commit();
                monitorWeightServiceManager.Invalidate();
                log.DebugFormat("Updated DB due to disconnected computer (name={0} id={1})", computer.sName, computer.oGuid);
                // Subscribers are notified only after the database reflects the disconnect.
                this.ComputerDisconnected?.Invoke(this, new MachineRecordEventArgs { Record = computer });
            }
            catch (Exception e)
            {
                // Logged and rethrown; on this path ComputerDisconnected is not raised.
                log.Warn($"An error occurred in OnClose handler for computer (name={computer.sName} id={computer.oGuid})", e);
                throw;
            }
        }

        /// <summary>
        /// Removes the tracked records but keeps the channel and the computer row.
        /// IsConnectionBroken is set so that the next outbound snapshot updates existing
        /// computer-down incidents as reconnected.
        /// </summary>
        private void OnReconnecting(AgentConnectivityState state, paMachineRecord computer)
        {
            var transaction = recordsDB.CreateTransaction(computer.oGuid, DBTransactionType.Connectivity);

            foreach (var entry in state.ConnectedRecords)
            {
                transaction.RemoveRecord(entry.Item1, entry.Item2, true);
            }
            computer.IsConnectionBroken = true;
            monitorWeightServiceManager.RemoveAgent(computer.ObjectGuid);

            transaction.Commit();
        }

        private void OnProcessChannelDisconnected(AgentConnectivityState state, paMachineRecord computer)
        {
            // Finds the computer's process rows by their parentId property rather than through the
            // state's tracked records.
            var processes = recordsDB.QueryRecordsByPropertyValue("Processes", "parentId", computer.ObjectId);
            var transaction = recordsDB.CreateTransaction(computer.oGuid, DBTransactionType.Connectivity);
            foreach (var p in processes)
            {
                // Each process is removed from both the database transaction and the state's
                // tracking, so a later close does not remove it again.
                transaction.RemoveRecord(p.EntityName, p.ID, true);
                state.RemoveRecord(p.EntityName, p.ID);
            }
            transaction.Commit();
        }

        /// <summary>
        /// Records that an outbound agent was seen. The tree item is updated at most once per
        /// OutboundLastSeenConstants.UpdateInterval.
        /// </summary>
        private void UpdateOutboundConnectionDate(AgentConnectivityState state)
        {
            // Only outbound connections keep a last-seen date.
            if (state.ConnectionType != ConnectionType.Outbound)
            {
                return;
            }

            var computerTreeItem = (cuComputerTreeItem)state.Computer.TreeItemConfiguration;
            var utcNow = DateTime.UtcNow;
            // The lock covers both the read and the write of the dictionary, so batches running at
            // the same time for the same tree item queue at most one update per interval. The
            // dispatcher is called outside the lock.
            lock (outboundConnectionDates)
            {
                var lastSeen = GetOutboundLastSeen(computerTreeItem);
                if (lastSeen.HasValue && utcNow - OutboundLastSeenConstants.UpdateInterval <= lastSeen.Value)
                {
                    return;
                }

                log.Debug(string.Format("LastOutboundConnectionDate for computer {0} has changed from {1} to {2:yyyy.MM.dd HH:mm:ss}",
                  computerTreeItem.sName, lastSeen?.ToString("yyyy.MM.dd HH:mm:ss") ?? "N/A", utcNow));
                // The dictionary is written before the update is queued, so later calls are
                // throttled even before the dispatcher has changed the tree item.
                outboundConnectionDates[computerTreeItem.ObjectGuid] = utcNow;
            }

            // The tree item is changed only through the dispatcher's queued action, never directly
            // here.
            treeItemUpdateDispatcher.QueueUpdate<cuComputerTreeItem>(computerTreeItem, item => item.LastOutboundConnectionDate = utcNow);
        }

        /// <summary>
        /// Returns the later of the tree item's date and the dictionary's date; the callers run it
        /// under the dictionary lock. For example, tree null and dictionary T give T; tree T2 after
        /// dictionary T1 gives T2; with no dictionary entry, the tree value is returned, even if
        /// null.
        /// </summary>
        private DateTime? GetOutboundLastSeen(cuComputerTreeItem computerTreeItem)
        {
            var lastOutboundConnectionDateFromTreeItem = computerTreeItem.LastOutboundConnectionDate;
            if (outboundConnectionDates.TryGetValue(computerTreeItem.ObjectGuid, out var outboundConnectionDateFromDictionary))
            {
                if (!(lastOutboundConnectionDateFromTreeItem > outboundConnectionDateFromDictionary))
                    return outboundConnectionDateFromDictionary;

                return lastOutboundConnectionDateFromTreeItem;
            }

            return lastOutboundConnectionDateFromTreeItem;
        }

        private void OnSnapshot(ComputerSnapshot snapshot, AgentConnectivityState state, AgentInformationSource source, InformationSourceTask request, paMachineRecord computer)
        {
            try
            {
                // A single Connectivity transaction covers the whole snapshot and is committed
                // only if every step below succeeds.
                var transaction = recordsDB.CreateTransaction(computer.oGuid, DBTransactionType.Connectivity);
                // VersionOld or VersionHigher marks the computer ErrorIncompatibleVersion, and any
                // other status marks it Connected. The snapshot is still processed in both cases.
                AgentVersionStatus agentVersionStatus = VersionValidation.ValidateAgentVersion(source.Connection.AgentInfo.Version, source.Connection.ConnectionType, null);
                eClientState updatedClientState = (agentVersionStatus == AgentVersionStatus.VersionOld || agentVersionStatus == AgentVersionStatus.VersionHigher) ? eClientState.ErrorIncompatibleVersion : eClientState.Connected;

                state.ApplyVersion(source.Connection.AgentInfo.Version);

                // This must run before IsConnectionBroken is cleared on the next line, because
                // TryUpdateBrokenConnectedIncident branches on that flag.
                if (state.ConnectionType == ConnectionType.Outbound)
                {
                    TryUpdateBrokenConnectedIncident(computer);
                }
                computer.IsConnectionBroken = false;
                state.UpdateComputerState(computer, updatedClientState, state.ConnectionType, recordsDB);
                // Weight is computed from the snapshot before the Status and ConnectionType
                // strings are added to the machine data.
                weightCalculator.UpdateRecordWeight(computer, snapshot);
                snapshot.Machine.AddOrUpdateProperty("Status", computer.StatusString());
                snapshot.Machine.AddOrUpdateProperty("ConnectionType", computer.ConnectionTypeString());

                // Gives the MonitoredProcesses property an NA value when the agent did not send
                // it.
                if (!snapshot.Machine.Properties.ContainsProperty("MonitoredProcesses"))
                {
                    snapshot.Machine.AddOrUpdateProperty("MonitoredProcesses", PerfData.NA);
                }

                // IsReconnectEstablished decides whether ProcessSnapshot adds a new channel or
                // requires the existing one.
                ProcessSnapshot(snapshot, state, transaction, isReconnect: computer.IsReconnectEstablished);

                transaction.Commit();
                monitorWeightServiceManager.Invalidate();
                // The request is completed on a thread-pool task, not inside this snapshot
                // callback.
                Task.Run(() => request.SetResult(source));
            }
            catch (Exception e)
            {
            log.Error ($"An error occured - OnSnapshotError got an Exception: {e}");
            CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent(
              "OnSnapshotError","MachineSourceEventHandler",null,
              new Tuple<string, object>("Exception", e));
            }
        }

        private void ProcessSnapshot(ComputerSnapshot snapshot, AgentConnectivityState state, DBTransaction transaction, bool isReconnect)
        {
            // ServerPurpose is written straight to recordsDB, outside the transaction, using the
            // computer GUID string as the record id.
            AddCommonColumns(snapshot.Machine, state.Computer.oGuid.ToString());
            var channel = new ChannelInfo(state.Computer, state.Computer.oGuid, state.Computer.sName);
            // A new connection adds the channel. A reconnect requires the channel to exist already
            // and throws otherwise; OnSnapshot catches that exception and the transaction is not
            // committed.
            if (!isReconnect)
            {
                transaction.AddChannel(channel);
            }
            else if (!recordsDB.HasChannel(channel.Id))
            {
                throw new InvalidOperationException("Can not create transaction for reconnection state because record channel was not found");
            }

            // The machine row is updated before any child record is added.
            transaction.Update(snapshot.Machine);

            // Sessions go in before processes, so each session is appended to the state before
            // processes later in the same list look up their session. Sessions and processes are
            // added without a null check; the other collections are optional.
            var records = new List<ZalriVioRecordData>();
            records.AddRange(snapshot.Sessions);
            records.AddRange(snapshot.Processes);
            if (snapshot.LogicalDisks != null)
            {
                records.AddRange(snapshot.LogicalDisks);
            }
            if (snapshot.FsLogixDisks != null)
            {
                records.AddRange(snapshot.FsLogixDisks);
            }
            if (snapshot.NetworkDrives != null)
            {
                records.AddRange(snapshot.NetworkDrives);
            }
            if (snapshot.BrowserURLs != null)
            {
                records.AddRange(snapshot.BrowserURLs);
            }
            if (snapshot.ExtentionData != null)
            {
                foreach (var tableData in snapshot.ExtentionData)
                {
                    records.AddRange(tableData.Records);
                }
            }
            if (snapshot.Services != null)
            {
                records.AddRange(snapshot.Services);
            }

            // Snapshot records are added as a bulk add that ignores existing records on conflict.
            AddRecords(transaction, state, records, true);
            UpdateOutboundConnectionDate(state);
        }

        /// <summary>
        /// Copies only ServerPurpose, as null when it is absent, into a separate update for
        /// recordId and applies it directly to recordsDB. Any exception is swallowed, so a failure
        /// here never stops the snapshot.
        /// </summary>
        private void AddCommonColumns(ZalriVioRecordData data, string recordId)
        {
            try
            {
                if (recordsDB != null)
                {
                    ZalriVioRecordData update = new ZalriVioRecordData(data.TableName, recordId);
                    var serverPurposeValue = data.GetPropertyValueOrDefault("ServerPurpose", null);
                    update.AddOrUpdateProperty("ServerPurpose", serverPurposeValue);
                    recordsDB.UpdateRecord(update);
                }
            }
            catch (Exception)
            {
                // Silent catch.
            }
        }

        /// <summary>
        /// Turns incoming data into records table by table. Most branches append the record to
        /// agentState so close and reconnect can remove it later. Events, EventsForCorrelation,
        /// RegistrationFailureEvents and connection failure logs are not appended, and both event
        /// tables are always added with conflict-ignore set to true.
        /// </summary>
        private void AddRecords(DBTransaction transaction, AgentConnectivityState agentState, IEnumerable<ZalriVioRecordData> records, bool ignoreExistingRecordOnConflict = false)
        {
            // CitrixConnectionFailureLog rows are only collected in the loop and are turned into
            // records after all other rows.
            var connectionFailureLog = new List<ZalriVioRecordData>();
            foreach (ZalriVioRecordData record in records)
            {
                switch (record.TableName)
                {
                    // Sessions
                    case "Sessions":
                        {
                            // EnsureNotNull on the result of the as-cast catches creation params
                            // that produced a record of some other type.
                            paSessionRecord ex_session = CreateRecord(agentState.Computer, record) as paSessionRecord;
                            ex_session.EnsureNotNull("Session object was not created correctly.");
                            agentState.AppendNewRecord(ex_session);
                            transaction.AddRecord(ex_session, ignoreExistingRecordOnConflict);
                        }
                        break;
                    // Processes
                    case "Processes":
                        {
                            // iPID is read with the indexer, so a process row without it fails
                            // here.
                            int pid = Convert.ToInt32(record.Properties["iPID"].Value);
                            // This continue skips only this record, not the rest of the batch.
                            if (pid == 0 && !(includeSystemIdleProcess))
                            {
                                continue;
                            }
                            // The session id is required, and the session record is taken from the
                            // state, not from the database.
                            PropertyUpdate sessionPropertyUpdate = record.Properties["iSessionID"];
                            sessionPropertyUpdate.EnsureNotNull("Process creation was received without session id.");
                            int sessionId = Convert.ToInt32(sessionPropertyUpdate.Value);
                            paSessionRecord sessionRecord = agentState.GetSessionRecord(sessionId);

                            // Only a non-zero int root PID starts a lookup. On success the name is
                            // written into the incoming data before the record is created; on
                            // failure the record id is queued for
                            // TryRefreshPublishedAppNamesOnRejectedProcesses.
                            object rootPidObject = record.Properties.GetPropertyValue("PublishedAppRootPID");
                            if (rootPidObject is int)
                            {
                                var rootPid = (int)rootPidObject;
                                if (rootPid != 0)
                                {
                                    if (TryGetPublishedAppName(agentState, rootPid, sessionRecord, out string publishedAppName))
                                    {
                                        log.Debug($"[PublishedApps][{agentState.Computer.sName}] First attempt succeeded for process: pid={pid} recordId={record.RecordId} appName='{publishedAppName}'");
                                        record.AddOrUpdateProperty("PublishedAppName", publishedAppName);
                                    }
                                    else
                                    {
                                        log.Debug($"[PublishedApps][{agentState.Computer.sName}] First attempt failed for process: pid={pid} recordId={record.RecordId}");
                                        bool recordWasAdded = recordsWithPendingPublishedAppName.TryAdd(record.RecordId, true);
                                    }
                                }
                            }

                            // The callback runs after CreateRecord has filled in the common
                            // fields, and it links the new process to its session.
                            paRecord processRecord = CreateRecord(agentState.Computer, record,
                              (param) =>
                              {
                                  (param as ProcessRecordCreationParams).EnsureNotNull("Process creation param was not initialized correctly.");
                                  (param as ProcessRecordCreationParams).Session = sessionRecord;
                              });
                            agentState.AppendNewRecord(processRecord);
                            transaction.AddRecord(processRecord, ignoreExistingRecordOnConflict);
                        }
                        break;

                    // Events
                    case "Events":
                        {
                            // Events use their own creation params, which also carry the
                            // computer's Path in addition to the source id and machine.
                            EventRecordCreationParams eventRecordCreationParams = recordsDB.CreateCreationParams(record) as EventRecordCreationParams;
                            eventRecordCreationParams.InformationSourceId = agentState.Computer.oGuid;
                            eventRecordCreationParams.Path = agentState.Computer.Path;
                            eventRecordCreationParams.Machine  = agentState.Computer;
                            paEventRecord eventRecord = recordsDB.CreateRecord(eventRecordCreationParams) as paEventRecord;
                            eventRecord.EnsureNotNull();
                            // MachineId and RuleId start at 0L. For a non-empty GUID, MachineId is
                            // the XOR of the GUID's two 8-byte halves, and 0 is replaced by 1 so a
                            // real GUID never yields 0. For example, halves 5 and 3 give 6, and
                            // equal halves give 0, which becomes 1.
                            eventRecord.Properties["MachineId"].Value = 0L;
                            eventRecord.Properties["RuleId"].Value = 0L;
                            if (agentState.Computer.oGuid != Guid.Empty)
                            {
                                var guidBytes = agentState.Computer.oGuid.ToByteArray();
                                var uniqueLong = BitConverter.ToInt64(guidBytes, 0) ^ BitConverter.ToInt64(guidBytes, 8);
                                eventRecord.Properties["MachineId"].Value = uniqueLong == 0 ? 1 : uniqueLong;
                            }

                            // A record rejected by the event log controller under the current
                            // settings is skipped, and nothing is added for it.
                            var eventSettings = agentEventLogSettingsComponent.Object;
                            if (eventLogController != null)
                            {
                                if (!eventLogController.AllowtNewEventEntry(eventRecord, eventSettings))
                                {
                                    EventLogController.log.DebugFormat("Event log entry record ({0}) was dismissed due to console side filtering", eventRecord.ID);
                                    continue;
                                }
                            }
                            
                            transaction.AddRecord(eventRecord, true);

                            break;
                        }
                    // Correlation events are not filtered and not tracked in the state, and they
                    // always ignore conflicts.
                    case "EventsForCorrelation":
                        {
                            EventForCorrelationRecordCreationParams eventRecordCreationParams = recordsDB.CreateCreationParams(record) as EventForCorrelationRecordCreationParams;
                            eventRecordCreationParams.InformationSourceId = agentState.Computer.oGuid;
                            eventRecordCreationParams.Machine = agentState.Computer;
                            paEventForCorrelationRecord eventRecord = recordsDB.CreateRecord(eventRecordCreationParams) as paEventForCorrelationRecord;
                            eventRecord.EnsureNotNull();
                            transaction.AddRecord(eventRecord, true);
                        }
                        break;
                    // Logical disks
                    case "LogicalDisks":
                        {
                            // ComputerGuid is set from the owning machine's record identifier
                            // before the disk record is tracked and added.
                            Records.Storage.paLogicalDiskRecord ex_record = CreateRecord(agentState.Computer, record) as Records.Storage.paLogicalDiskRecord;
                            ex_record.EnsureNotNull("Logical disk object was not created correctly.");
                            ex_record.SetPropertyData("ComputerGuid", ex_record.oMachine.GetRecordIdentifier().ToString());
                            agentState.AppendNewRecord(ex_record);
                            transaction.AddRecord(ex_record, ignoreExistingRecordOnConflict);
                        }
                        break;
                    // FSLogix disks
                    case "FsLogixDisks":
                        {
                            Records.Storage.paFsLogixDiskRecord ex_record = CreateRecord(agentState.Computer, record) as Records.Storage.paFsLogixDiskRecord;
                            ex_record.EnsureNotNull("FSLogix disk object was not created correctly.");
                            ex_record.SetPropertyData("ComputerGuid", ex_record.oMachine.GetRecordIdentifier().ToString());
                            agentState.AppendNewRecord(ex_record);
                            transaction.AddRecord(ex_record, ignoreExistingRecordOnConflict);
                        }
                        break;
                    // The computer's folder path is added to the incoming data before the record
                    // is created, so the record is built with it.
                    case "BrowserURL":
                        {
                            record.AddOrUpdateProperty("FolderPath", agentState.Computer.sFolderPath);
                            Records.BrowserURL.paBrowserURLRecord ex_record = CreateRecord(agentState.Computer, record) as Records.BrowserURL.paBrowserURLRecord;
                            ex_record.EnsureNotNull("Browser URL object was not created correctly.");
                            agentState.AppendNewRecord(ex_record);
                            transaction.AddRecord(ex_record, ignoreExistingRecordOnConflict);
                        }
                        break;
                    // Services
                    case "Services":
                        {
                            Records.Service.paServiceRecord ex_record = CreateRecord(agentState.Computer, record) as Records.Service.paServiceRecord;
                            ex_record.EnsureNotNull("Service object was not created correctly.");
                            agentState.AppendNewRecord(ex_record);
                            transaction.AddRecord(ex_record, ignoreExistingRecordOnConflict);
                        }
                        break;
                    // ConnectionFailureLogs
                    case "CitrixConnectionFailureLog":
                        {
                            // Further steps will be performed after this loop.
                            connectionFailureLog.Add(record);
                        }
                        break;
                    // The row is enriched with session counts or site info, then stamped with
                    // insertion time, the machine's ObjectGuid and the source type. MachineIP is
                    // filled from the computer's sIPAddresses only when missing or blank. The
                    // parent folder is resolved from VDAName, and the record is added without
                    // being tracked in the state.
                    case "RegistrationFailureEvents":
                        {
                            EnrichRegistrationFailureEvent(record, agentState.Computer.ObjectGuid);
                            record.AddOrUpdateProperty("InsertionTimeUTC", DateTime.UtcNow);
                            record.AddOrUpdateProperty("MachineId", agentState.Computer.ObjectGuid);
                            record.AddOrUpdateProperty("SourceType", "Event Log");

                            if (string.IsNullOrWhiteSpace(record.Properties.GetPropertyValue("MachineIP") as string))
                                record.AddOrUpdateProperty(
                                  "MachineIP",
                                  agentState.Computer.GetPropertyValue("sIPAddresses"));

                            ComputerFolderLocator.ResolveVdaParentFolder(
                              CalnoRix.Services.ServiceDirector.GetService<IComputersComponent>(),
                              CalnoRix.Services.ServiceDirector.GetService<ISystem>().GetProvider<IRepositoryTree>(),
                              log,
                              (string)record.GetPropertyValueOrDefault("VDAName", null),
                              out _,
                              out var parentFolder);

                            var regFailureEvent = CreateRegistrationFailureEventRecord(agentState.Computer, record, parentFolder);
                            transaction.AddRecord(regFailureEvent, ignoreExistingRecordOnConflict);
                        }
                        break;
                    // The license record is tracked in the state, which is how
                    // TryRefreshCitrixLicenseRecord finds it through ConnectedRecords, and its
                    // service is registered for usage polling.
                    case "Citrix Licenses":
                        {
                            paRecord ex_record = CreateRecord(agentState.Computer, record);
                            agentState.AppendNewRecord(ex_record);
                            transaction.AddRecord(ex_record, ignoreExistingRecordOnConflict);
                            AddNewCitrixLicenseRecordToLicensingService(record);
                        }
                        break;

                    // Any other table, including extension data and network drives, takes the
                    // generic path: create, track and add.
                    default:
                        paRecord ex_record_ext = CreateRecord(agentState.Computer, record) as paRecord;
                        agentState.AppendNewRecord(ex_record_ext);
                        transaction.AddRecord(ex_record_ext, ignoreExistingRecordOnConflict);
                        break;
                }
            }

            // Connection failure logs are processed after all other records.
            foreach (var record in this.citrixConnectionFailureLogProcessor.GetConnectionFailureLogRecords(connectionFailureLog, agentState.Computer))
            {
                transaction.AddRecord(record, ignoreExistingRecordOnConflict);
            }
        }

        /// <summary>
        /// A non-null ComputerName replaces the stored name. When it is null, the previously stored
        /// name, which may itself be null, is registered again.
        /// </summary>
        private void AddNewCitrixLicenseRecordToLicensingService(ZalriVioRecordData record)
        {
            string license = record.Properties.GetPropertyValue("ComputerName") as string;
            if (license != null)
                lastReceivedLicenseServiceFqdn = license;

            licenseUsageService.AddLicenseService(lastReceivedLicenseServiceFqdn);
        }

        /// <summary>
        /// A missing MachineType reads as the enum default. For Vda, session counts come from the
        /// reporting machine's ComputerView row. For DeliveryController, session counts come from
        /// the ComputerView row whose FQDN equals VDAName; when that row is not found, site info
        /// comes from the controller's own row. Other types are left as they are.
        /// </summary>
        private void EnrichRegistrationFailureEvent(ZalriVioRecordData record, string machineId)
        {
            var machineType = (ZalriVioSchema.MachineType)record.GetPropertyValueOrDefault("MachineType", default(ZalriVioSchema.MachineType));
            if (machineType == ZalriVioSchema.MachineType.Vda)
            {
                paRecord computerRecord = recordsDB.GetRecord("ComputerView", machineId);
                XenDesktopRecordEnricher.EnrichSessionCounts(record, computerRecord.GetRecordData());
                return;
            }

            if (machineType == ZalriVioSchema.MachineType.DeliveryController)
            {
                string vdaName = (string)record.GetPropertyValueOrDefault("VDAName", null);
                if (!string.IsNullOrEmpty(vdaName))
                {
                    paRecord vdaRecord = recordsDB.QueryRecordsByPropertyValue("ComputerView", "FQDN", vdaName).FirstOrDefault();
                    if (vdaRecord != null)
                    {
                        XenDesktopRecordEnricher.EnrichSessionCounts(record, vdaRecord.GetRecordData());
                        return;
                    }
                }

                paRecord controllerRecord = recordsDB.GetRecord("ComputerView", machineId);
                XenDesktopRecordEnricher.ApplySiteInfo(record, controllerRecord.GetRecordData());
            }
        }

        /// <summary>
        /// The hard casts throw InvalidCastException if recordsDB builds different param or record
        /// types. This param is not a MachineResourceCreationParam, so only the source id and
        /// parent folder are set.
        /// </summary>
        private RegistrationFailureEventRecord CreateRegistrationFailureEventRecord(paMachineRecord machine, ZalriVioRecordData data, paFolderRecord parentFolder)
        {
            var param = (RegistrationFailureEventRecordCreationParam)recordsDB.CreateCreationParams(data);
            param.InformationSourceId = machine.oGuid;
            param.ParentFolder = parentFolder;
            return (RegistrationFailureEventRecord)recordsDB.CreateRecord(param);
        }

        /// <summary>
        /// Fills the fields every machine resource shares (machine, source id, ComputerType). The
        /// optional callback runs last, so it can add fields or override these before the record is
        /// created.
        /// </summary>
        private paRecord CreateRecord(paMachineRecord machine, ZalriVioRecordData data, Action<MachineResourceCreationParam> optionalActionAfterParamsCreated = null)
        {
            var param = recordsDB.CreateCreationParams(data) as MachineResourceCreationParam;
            param.EnsureNotNull("machine resource creation param was not initialized correctly.");
            param.Machine = machine;
            param.InformationSourceId = machine.oGuid;
            param.ComputerType = ComputerType;
            optionalActionAfterParamsCreated?.Invoke(param);

            return recordsDB.CreateRecord(param);
        }

        /// <summary>
        /// Orders records inside one event group by table. Its static GetEventTypeRank also orders
        /// the groups themselves in OnEvents.
        /// </summary>
        private class RecordOrderComparer : IComparer<ZalriVioRecordData>
        {
            /// <summary>
            /// A table missing from this map ranks at TableOrder.Count, which is 7, after every
            /// listed table. For example, Services (7) sorts after Events (4).
            /// </summary>
            private static readonly Dictionary<string, int> TableOrder = new Dictionary<string, int>
            {
                ["Computers"] = 0,
                ["Sessions"] = 1,
                ["Processes"] = 2,
                ["Citrix Licenses"] = 3,
                ["Events"] = 4,
                ["CitrixConnectionFailureLog"] = 5,
                ["RegistrationFailureEvents"] = 6
            };

            /// <summary>
            /// An event type missing from this map ranks at 6, after every listed type.
            /// </summary>
            private static readonly Dictionary<RecordEventType, int> EventTypeOrder = new Dictionary<RecordEventType, int>
            {
                [RecordEventType.AddBulk] = 0,
                [RecordEventType.Add] = 1,
                [RecordEventType.AddBulkRestricted] = 2,
                [RecordEventType.Update] = 3,
                [RecordEventType.Delete] = 4,
                [RecordEventType.UpdateAndAdd] = 5
            };

            private readonly RecordEventType eventType;

            public RecordOrderComparer(RecordEventType eventType)
            {
                this.eventType = eventType;
            }

            public static int GetEventTypeRank(RecordEventType eventType)
            {
                if (!EventTypeOrder.TryGetValue(eventType, out var order))
                {
                    order = EventTypeOrder.Count;
                }
                return order;
            }

            public int Compare(ZalriVioRecordData first, ZalriVioRecordData second)
            {
                if (!TableOrder.TryGetValue(first.TableName, out var firstOrder))
                {
                    firstOrder = TableOrder.Count;
                }
                if (!TableOrder.TryGetValue(second.TableName, out var secondOrder))
                {
                    secondOrder = TableOrder.Count;
                }
                // For UpdateAndAdd the order is reversed: unlisted tables (7) come first, then
                // RegistrationFailureEvents (6) down through Processes (2) and Sessions (1) to
                // Computers (0).
                if (eventType == RecordEventType.UpdateAndAdd)
                {
                    return secondOrder.CompareTo(firstOrder);
                }
                return firstOrder.CompareTo(secondOrder);
            }
        }
    }
}
