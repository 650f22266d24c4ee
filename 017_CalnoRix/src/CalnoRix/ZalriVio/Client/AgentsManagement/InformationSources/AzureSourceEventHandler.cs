/*
 * Turns data from an Azure extension information source into changes in the records database, and
 * resets the connection record when its channel disconnects. SetupSource registers callbacks on
 * the source. A snapshot becomes a RecordEventCollection: either every row is an Add, or the rows
 * are compared with the stored records. HandleExtensionsEvents then writes the connection record,
 * applies additions and updates one table at a time with folders first, and applies removals one
 * table at a time with folders last. Each table gets its own committed transaction through
 * ProcessEvents. All handlers share the injected records database and Channel, whose Connection
 * supplies the information source ID and Azure connection for new records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AzureCommon.AzureObjects;
using ZalriVio.Common.Enums;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public partial class AzureSourceEventHandler
        : BackwardCompatibilitySupport, global::CalnoRix.ZalriVio.Client.InformationSources.IExtensionSourceEventHandler
    {
        /// <summary>
        /// Source of every transaction, creation parameters, created record and record lookup in
        /// this class.
        /// </summary>
        private readonly IRecordsDB m_recordsDB;
        private readonly IInformationSourceEngine m_engine;
        /// <summary>
        /// May be null; RefreshExtensionConnectionSettings then does nothing.
        /// </summary>
        private readonly ICUCatalogProvider m_CUCatalogProvider;
        /// <summary>
        /// Receives every snapshot, after the connection is marked successful and before its rows
        /// are written.
        /// </summary>
        private readonly BaseWeightCalculator m_weightCalculator;
        /// <summary>
        /// Creates and removes the volatile folder records that stand for resource groups.
        /// </summary>
        private readonly IRepositoryTree m_repositoryTree;
        /// <summary>
        /// Told about extension disconnects from the OnClose callback; the constructor rejects null
        /// here.
        /// </summary>
        private readonly IMonitorWeightServiceManager m_monitorWeightServiceManager;

        /// <summary>
        /// Only monitorWeightServiceManager is checked for null. The other dependencies are stored
        /// as given, and the catalog provider is the only one whose null value is handled later.
        /// </summary>
        public AzureSourceEventHandler(
            IRecordsDB recordsDB,
            IRepositoryTree repositoryTree,
            ICUCatalogProvider cuCatalogProvider,
            IInformationSourceEngine engine,
            IExtensionConnectionRecord channel,
            BaseWeightCalculator weightCalculator,
            IMonitorWeightServiceManager monitorWeightServiceManager)
        {
            m_recordsDB = recordsDB;
            m_engine = engine;
            m_repositoryTree = repositoryTree;
            m_CUCatalogProvider = cuCatalogProvider;
            Channel = channel;
            m_weightCalculator = weightCalculator;
            if (monitorWeightServiceManager == null) throw new ArgumentNullException(nameof(monitorWeightServiceManager));
            m_monitorWeightServiceManager = monitorWeightServiceManager;
        }

        #region Members

        /// <summary>
        /// ILog instance.
        /// </summary>
        private static readonly ILog s_logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gets the extension channel associated with the connection.
        /// </summary>
        public IExtensionConnectionRecord Channel { get; protected set; }

        #endregion

        #region Private functions

        /// <summary>
        /// Expects channelInfo.Record to be a paAzureConnection. The reset is only queued on the
        /// caller's transaction and is not committed here.
        /// </summary>
        public void OnChannelDisconnected(ChannelInfo channelInfo, DBTransaction transaction)
        {
            var record = channelInfo.Record as paAzureConnection;

            var recordDataDescriptor = new ZalriVioRecordData(record.EntityName, record.ID);

            // Counters are reset on the same descriptor that then gets IsConnected and SourceName,
            // so one Update writes every reset value. This undoes what
            // ExtractConnectionDataFromFolderEvent and the SourceName step set during a snapshot.
            ClearConnectionRecordStats(recordDataDescriptor);

            recordDataDescriptor.AddOrUpdateProperty("IsConnected", false);
            recordDataDescriptor.AddOrUpdateProperty("SourceName", string.Empty);
            transaction.Update(recordDataDescriptor);
        }

        /// <summary>
        /// Walks the schema fields of the descriptor's table and marks only counter fields. Fields
        /// that are not counters are left out of the descriptor, so the update does not touch them.
        /// </summary>
        private void ClearConnectionRecordStats(ZalriVioRecordData recordDataDescriptor)
        {
            var fields = ZalriVioSchemaFactory.Schema.GetFields(recordDataDescriptor.TableName);
            foreach (var field in fields)
            {
                //Reset field properties which are of performance counter types.
                if (field.IsCounter)
                {
                    // Counters that are not stored in the database, or that are internal, are not
                    // reset.
                    if (field.DBIgnore || field.InternalProperty)
                    {
                        continue;
                    }

                    // This one counter is set to PerfData.NA instead of PerfData.Reset.
                    if (field.Name == "AwsFolderDaysToNextRi")
                    {
                        recordDataDescriptor.AddOrUpdateProperty(field.Name, PerfData.NA);
                    }
                    else
                    {
                        recordDataDescriptor.AddOrUpdateProperty(field.Name, PerfData.Reset);
                    }
                }
            }
        }

        /// <summary>
        /// Each fluent call registers one callback on the source and returns the source for the
        /// next. The settings-change callback starts RefreshExtensionConnectionSettings without
        /// awaiting it, so the callback returns before the catalog sync finishes.
        /// </summary>
        public void SetupSource(ExtensionSourceChannelState state, ExtensionInformationSource source)
        {
            var connection = source.Connection;

            source
                .OnDeploy(e => state.SetStatus(ExtensionConnectionState.InstallingExtension))
                .OnSettingsChangedRequest(vmSetting => { _ = RefreshExtensionConnectionSettings(source, vmSetting); })
                .OnSnapshot(cSnapshot =>
                {
                    // The agent version is validated before the connectivity transaction is
                    // created. If the validation throws, nothing has been written for this
                    // snapshot.
                    var isAgentAsDC = IsAgentAsDataCollector(connection.AgentInfo);
                    if (isAgentAsDC)
                    {
                        ValidateAgentVersion(connection.AgentVersion, (ExtensionTypes)state.InformationSource.Settings.ExtensionType);
                    }

                    // ShouldSyncSnapshot is read before OnSuccessfullConnection runs, so the
                    // choice between add-only and compare reflects the state as it was when the
                    // snapshot arrived.
                    var transaction = m_recordsDB.CreateTransaction(DBTransactionType.Connectivity);
                    var shouldSyncSnapshot = ShouldSyncSnapshot(state);

                    state.OnSuccessfullConnection(transaction, connection.Id);
                    m_weightCalculator.UpdateRecordWeight(state.ExtensionConnection, cSnapshot);
                    HandleExtensionsEvents(state, cSnapshot, shouldSyncSnapshot);
                    // The record events use their own SourceUpdates transactions, which are
                    // committed inside HandleExtensionsEvents. They are therefore already
                    // committed when this connectivity transaction commits.
                    transaction.Commit();

                    // The channel status is set only after the commit. When the agent acts as data
                    // collector, the status depends on its version; otherwise it is plain
                    // Connected.
                    if (isAgentAsDC)
                    {
                        var newState = this.GetConnectionStateAccordingToAgentVersion(connection.AgentVersion, (ExtensionTypes)state.InformationSource.Settings.ExtensionType);
                        state.SetStatus(newState);
                    }
                    else
                    {
                        state.SetStatus(ExtensionConnectionState.Connected);
                    }
                })
                .OnEvents(events => HandleExtensionsEvents(state, events))
                .OnError(exception =>
                {
                    // An unsupported catalog item type only lowers the status to
                    // ConnectedWithWarning and shows its message. Every other error goes to
                    // HandleConnectionError.
                    if (exception is ExtensionConnectionException specificException)
                    {
                        if (specificException.ErrorCode == HyperVisorErrorCode.CatalogItemTypeNotSupported)
                        {
                            state.SetStatus(ExtensionConnectionState.ConnectedWithWarning, specificException.Message);
                            return;
                        }
                    }

                    state.HandleConnectionError(exception);
                })
                .OnClose(() =>
                {
                    // Closing only notifies the weight service manager; no record is changed here.
                    m_monitorWeightServiceManager.UpdateAgentExtensionDisconnect(state.ExtensionConnection);
                });
        }

        /// <summary>
        /// Requests catalog changes since the catalog version held in the VM settings. A null
        /// result or version 0 means nothing to sync. The synced catalogs replace the source's
        /// catalogs. The engine is asked to apply settings with InvalidateSettingsRequired only
        /// when the synced catalogs have a version other than 0.
        /// </summary>
        private async Task RefreshExtensionConnectionSettings(ExtensionInformationSource source, VMConnectionSettings vmConnectionSettings)
        {
            if (m_CUCatalogProvider != null)
            {
                var catalogChanges = await m_CUCatalogProvider.GetChanges(vmConnectionSettings.CatalogVersion);

                if ((catalogChanges != null) && (catalogChanges.Version != 0))
                {
                    var catalogs = await m_CUCatalogProvider
                        .SyncCatalogs(vmConnectionSettings.Catalogs, catalogChanges);

                    source.Settings.Catalogs = catalogs;

                    if (source.Settings.Catalogs.Version != 0)
                    {
                        var changedSettingEventArgs = new ExtensionConnectionSettingsChangedEventArgs()
                        {
                            InvalidateSettingsRequired = true,
                            IsResponse = false,
                        };

                        m_engine.ApplyExtensionConnectionSettings(Channel, changedSettingEventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// This method implemented by child classes so they can decide themselves
        /// if and when they want to sync the snapshot data
        /// </summary>
        /// <param name="state">channel state</param>
        /// <returns></returns>
        protected virtual bool ShouldSyncSnapshot(ExtensionSourceChannelState state)
        {
            // Base rule: compare against stored records only when the state has channel info.
            // Without it every snapshot row is added and no stored record is removed.
            return state.ChannelInfo != null;
        }

        /// <summary>
        /// Handles the snapshot event.
        /// </summary>
        /// <param name="state">The ExtensionSourceChannelState instance.</param>
        /// <param name="computerSnapshot">The DataCollector <code>ComputerSnapshot</code> instance.</param>
        private void HandleExtensionsEvents(ExtensionSourceChannelState state, ComputerSnapshot computerSnapshot, bool shouldSyncSnapshot)
        {
            var endpointEvents = new RecordEventCollection();

            // Without sync, every snapshot row becomes an Add event and no stored record is
            // deleted.
            if (shouldSyncSnapshot == false)
            {
                endpointEvents.Events.AddMany(
                    computerSnapshot.ExtentionData.SelectMany(
                        record => record.Records, (record, row) => new RecordEvent(RecordEventType.Add, row)));
            }
            else
            {
                // The stored records and the snapshot rows are compared by ID, ignoring case.
                // Example: stored {A, B} and snapshot {a, C} give Update a, Add C and Remove B.
                var currentRecordIds = m_recordsDB
                    .GetInformationSourceRecords(Channel.oGuid)
                    .ToDictionary(item => item.ID, StringComparer.InvariantCultureIgnoreCase);
                // ToDictionary throws on duplicate keys, so snapshot rows, and stored records,
                // must have IDs that are unique when case is ignored. Two rows such as "x" and "X"
                // make the whole snapshot fail here.
                var snapshotRecordIds = computerSnapshot
                    .ExtentionData
                    .SelectMany(record => record.Records, (record, row) => row)
                    .ToDictionary(item => item.RecordId, StringComparer.InvariantCultureIgnoreCase);

                // Lazy query, run when the events are added below. A row whose ID is already
                // stored becomes an Update carrying the full row; any other row becomes an Add.
                var createEvents = snapshotRecordIds
                    .Select(record => currentRecordIds.ContainsKey(record.Key) == false
                                          ? new RecordEvent(RecordEventType.Add, record.Value)
                                          : new RecordEvent(RecordEventType.Update, record.Value));

                // A removal carries only the entity name and ID of the stored record, not its
                // properties.
                var deleteEvents = currentRecordIds
                    .Where(record => snapshotRecordIds.ContainsKey(record.Key) == false)
                    .Select(
                        record => new RecordEvent(
                            RecordEventType.Remove,
                            new ZalriVioRecordData(record.Value.EntityName, record.Value.ID)));

                endpointEvents.Events.AddMany(createEvents);
                endpointEvents.Events.AddMany(deleteEvents);
            }

            HandleExtensionsEvents(state, endpointEvents, fromSnapshot: true);
        }

        /// <summary>
        /// An empty collection returns at once, so no transaction is opened and the connection
        /// record is not touched.
        /// </summary>
        protected virtual void HandleExtensionsEvents(ExtensionSourceChannelState state, RecordEventCollection informationEvents, bool fromSnapshot = false)
        {
            if (informationEvents.Events.Count <= 0)
            {
                return;
            }

            // This transaction holds only the connection record update. It is still created and
            // committed when there is nothing to write, that is, when the events are not from a
            // snapshot or Channel is not a paAzureConnection.
            var transaction = m_recordsDB.CreateTransaction(DBTransactionType.SourceUpdates);

            if (fromSnapshot)
            {
                if (Channel is paAzureConnection connection)
                {
                    var connRecordData = new ZalriVioRecordData(connection.EntityName, connection.ID);
                    // The source name comes from the state's current alternative;
                    // OnChannelDisconnected clears it again.
                    connRecordData.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);
                    // The first AzureFolder event of any type supplies the connection's data. Here
                    // the table name is matched ignoring case, while ProcessEvents matches it
                    // exactly.
                    var folderEvent = informationEvents.Events.FirstOrDefault(e => e.Data.TableName.Equals("AzureFolder", StringComparison.OrdinalIgnoreCase));
                    if (folderEvent?.Data != null)
                    {
                        ExtractConnectionDataFromFolderEvent(connRecordData, folderEvent.Data);
                    }
                    transaction.Update(connRecordData);
                }
            }

            // The connection record is committed before any resource is written, so it stays
            // updated even if a later handler throws. Additions and updates then run per table in
            // this order: folders, host pools, workspaces, user sessions, machines, disks,
            // application groups, remote apps. Removals follow in the order remote apps, user
            // sessions, disks, machines, host pools, application groups, workspaces, folders. Each
            // table's transaction commits before the next table starts, so an application group
            // added here can find a workspace added earlier in the same batch.
            transaction.Commit();

            #region Process generic records

            // Handle here only the events that are not deletions
            var positiveEvents = informationEvents.Events.Where(e => e.EventType != RecordEventType.Remove).ToList();

            // Folders
            ProcessEvents(positiveEvents, "AzureFolder", (data, dataTransaction) => HandleAzureFolderEvent(data, state, dataTransaction));

            // Host pools
            ProcessEvents(positiveEvents, "AvdHostPools", (data, dataTransaction) => HandleAvdHostPoolEvent(data, state, dataTransaction));

            // Workspaces
            ProcessEvents(positiveEvents, "AvdWorkspaces", (data, dataTransaction) => HandleAvdWorkspaceEvent(data, state, dataTransaction));

            // User sessions
            ProcessEvents(positiveEvents, "AvdUserSessions", (data, dataTransaction) => HandleAvdUserSessionEvent(data, state, dataTransaction));

            // Machines
            ProcessEvents(positiveEvents, "AzureComputer", (data, dataTransaction) => HandleAzureMachineEvent(data, state, dataTransaction));

            // Disks
            ProcessEvents(positiveEvents, "AzureVirtualDisk", (data, dataTransaction) => HandleVdiskEvent(data, state, dataTransaction));

            // Application groups
            ProcessEvents(positiveEvents, "AvdApplicationGroups", (data, dataTransaction) => HandleAvdApplicationGroupEvent(data, state, dataTransaction));

            // RemoteApps
            ProcessEvents(positiveEvents, "AvdRemoteApps", (data, dataTransaction) => HandleAvdRemoteAppEvent(data, state, dataTransaction));

            #endregion

            #region Process negative records (deleted ones)

            // Now handle here only the delete events
            var negativeEvents =
                informationEvents.Events.Where(e => e.EventType == RecordEventType.Remove).ToList();

            // Remote apps
            ProcessEvents(negativeEvents, "AvdRemoteApps", (data, dataTransaction) => HandleAvdRemoteAppEvent(data, state, dataTransaction));

            // User sessions
            ProcessEvents(negativeEvents, "AvdUserSessions", (data, dataTransaction) => HandleAvdUserSessionEvent(data, state, dataTransaction));

            // Disks
            ProcessEvents(negativeEvents, "AzureVirtualDisk", (data, dataTransaction) => HandleVdiskEvent(data, state, dataTransaction));

            // Machines
            ProcessEvents(negativeEvents, "AzureComputer", (data, dataTransaction) => HandleAzureMachineEvent(data, state, dataTransaction));

            // Host pools
            ProcessEvents(negativeEvents, "AvdHostPools", (data, dataTransaction) => HandleAvdHostPoolEvent(data, state, dataTransaction));

            // Application groups
            ProcessEvents(negativeEvents, "AvdApplicationGroups", (data, dataTransaction) => HandleAvdApplicationGroupEvent(data, state, dataTransaction));

            // Workspaces
            ProcessEvents(negativeEvents, "AvdWorkspaces", (data, dataTransaction) => HandleAvdWorkspaceEvent(data, state, dataTransaction));

            // Folders
            ProcessEvents(negativeEvents, "AzureFolder", (data, dataTransaction) => HandleAzureFolderEvent(data, state, dataTransaction));

            #endregion
        }

        /// <summary>
        /// Selects the events whose TableName equals tableName exactly, with case counted. If none
        /// match, no transaction is created. Otherwise all matching events go through the action in
        /// collection order on one transaction, which is committed once at the end; if the action
        /// throws, that commit is not reached.
        /// </summary>
        private void ProcessEvents(ICollection<RecordEvent> events, string tableName, Action<RecordEvent, DBTransaction> eventProcessingAction)
        {
            var workspaceEvents = events.Where(e => e.Data.TableName.Equals(tableName)).ToList();

            if (!workspaceEvents.Any())
            {
                return;
            }

            var transaction = m_recordsDB.CreateTransaction(DBTransactionType.SourceUpdates);

            foreach (var workspaceEvent in workspaceEvents)
            {
                eventProcessingAction(workspaceEvent, transaction);
            }

            transaction.Commit();
        }

        /// <summary>
        /// Builds the folder path from the connection path and the lowercased value of the named
        /// property. Example: connection path "Root\Sub" and value "MyRG" give "Root\Sub\myrg". If
        /// the property is missing, the path stays empty and the result is false.
        /// </summary>
        private bool TryGetFolderPath(paAzureConnection connection, ZalriVioRecordData recordData, string resourceGroupAttributeName, out string resourceGroupPath)
        {
            resourceGroupPath = string.Empty;

            var propertiesIndex = recordData.GetPropertiesIndex();

            var connectionPath = connection.Path;

            if (propertiesIndex.TryGetValue(resourceGroupAttributeName, out var resourceGroupName))
            {
                // ToLower uses the current culture.
                resourceGroupPath = $"{connectionPath}\\{resourceGroupName.ToString().ToLower()}";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies one property only when the source has it, even if its value is null. A property
        /// the source lacks is not added to the target.
        /// </summary>
        private static void EnrichProperty(string propertyName, ZalriVioRecordData recordDescriptor, ZalriVioRecordData propertiesDataSource)
        {
            if (propertiesDataSource.HasProperty(propertyName))
            {
                var value = propertiesDataSource.GetPropertyValueOrDefault(propertyName, null);
                recordDescriptor.AddOrUpdateProperty(propertyName, value);
            }
        }

        /// <summary>
        /// Marks the connection as connected whenever a folder event is present, then copies the
        /// listed Azure, cost, budget and state properties that the folder data carries. Properties
        /// the folder lacks stay unchanged on the connection.
        /// </summary>
        private void ExtractConnectionDataFromFolderEvent(ZalriVioRecordData connRecordData, ZalriVioRecordData folderRecordData)
        {
            connRecordData.AddOrUpdateProperty("IsConnected", true);
            EnrichProperty("IsAvdDisabledViaRegistryOnly", connRecordData, folderRecordData);
            EnrichProperty("AzureConnectionType", connRecordData, folderRecordData);
            EnrichProperty("AzureID", connRecordData, folderRecordData);
            EnrichProperty("AzStatus", connRecordData, folderRecordData);
            EnrichProperty("AzureSubscriptionID", connRecordData, folderRecordData);
            EnrichProperty("AzureTenantID", connRecordData, folderRecordData);
            EnrichProperty("AzureTags", connRecordData, folderRecordData);
            EnrichProperty("Name", connRecordData, folderRecordData);
            EnrichProperty("AzureQuotaID", connRecordData, folderRecordData);
            EnrichProperty("AzureCostQueryType", connRecordData, folderRecordData);
            EnrichProperty("AzureCurrency", connRecordData, folderRecordData);
            EnrichProperty("AzureType", connRecordData, folderRecordData);

            // Cost mngmnt counters
            EnrichProperty("AZForecastCost", connRecordData, folderRecordData);
            EnrichProperty("AZRegionsCostMonthToDate", connRecordData, folderRecordData);

            EnrichProperty("AzAnnualCost", connRecordData, folderRecordData);
            EnrichProperty("AzRateLimitUsagePercentage", connRecordData, folderRecordData);
            EnrichProperty("AzureAipVariancePercentage", connRecordData, folderRecordData);
            EnrichProperty("AzRetriesPastHour", connRecordData, folderRecordData);

            EnrichProperty("AzureAipStats", connRecordData, folderRecordData);

            EnrichProperty("AzSubscriptionClientsStats", connRecordData, folderRecordData);

            // AVD
            EnrichProperty("AvdStateStats", connRecordData, folderRecordData);

            // Azure budget management
            EnrichProperty("AzBudgetState", connRecordData, folderRecordData);
            EnrichProperty("AzBudgetCount", connRecordData, folderRecordData);
            EnrichProperty("AzBudgetPercentRemaining", connRecordData, folderRecordData);
            EnrichProperty("AzBudgetDaysToExpiration", connRecordData, folderRecordData);
            EnrichProperty("AzBudgetCountOfSubscriptions", connRecordData, folderRecordData);
            EnrichProperty("AzBudgetPercentOfSubscriptions", connRecordData, folderRecordData);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Before a workspace is created, its data is stamped with the connection's sName as
        /// AzSubscription. The cast expects the state's extension connection to be a
        /// paAzureConnection.
        /// </summary>
        private void HandleAvdWorkspaceEvent(RecordEvent eventData, ExtensionSourceChannelState state, DBTransaction transaction)
        {
            switch (eventData.EventType)
            {
                case RecordEventType.Add:
                    eventData.Data.AddOrUpdateProperty("AzSubscription", ((paAzureConnection)state.ExtensionConnection).sName);
                    // The folder path comes from the resource group named by AvdResourceGroupGuid,
                    // not from the connection path.
                    var workspaceRecord = CreateAzureResourceRecordWithFolderPath<paAvdWorkspace>(eventData.Data);
                    transaction.AddRecord(workspaceRecord, false);
                    break;
                case RecordEventType.Update:
                    transaction.Update(eventData.Data);
                    break;
                case RecordEventType.Remove:
                    state.ProcessRecordRemoval(transaction, eventData.Data);
                    break;
            }
        }

        /// <summary>
        /// A host pool is created with the same folder-path rule as a workspace; updates and
        /// removals go straight to the transaction and the state.
        /// </summary>
        private void HandleAvdHostPoolEvent(RecordEvent eventData, ExtensionSourceChannelState state, DBTransaction transaction)
        {
            switch (eventData.EventType)
            {
                case RecordEventType.Add:
                    transaction.AddRecord(CreateAzureResourceRecordWithFolderPath<paAvdHostPoolRecord>(eventData.Data), false);
                    break;
                case RecordEventType.Update:
                    transaction.Update(eventData.Data);
                    break;
                case RecordEventType.Remove:
                    state.ProcessRecordRemoval(transaction, eventData.Data);
                    break;
            }
        }

        /// <summary>
        /// The parent workspace is found by the AvdWorkspaceGuid property, which may be absent and
        /// is then passed to the lookup as null. Workspaces are committed before application groups
        /// are processed, so the lookup can find a workspace added in the same batch.
        /// </summary>
        private void HandleAvdApplicationGroupEvent(RecordEvent eventData, ExtensionSourceChannelState state, DBTransaction transaction)
        {
            switch (eventData.EventType)
            {
                case RecordEventType.Add:
                    // Associate parent workspace
                    var avdWorkspaceGuid = eventData.Data.GetPropertyValueOrDefault("AvdWorkspaceGuid", null)?.ToString();
                    var workspace = AzureRecordLookup.GetAvdWorkspace(m_recordsDB, avdWorkspaceGuid);
                    var applicationGroupRecord = CreateAzureResourceRecordWithFolderPath<paAvdApplicationGroup>(eventData.Data);
                    applicationGroupRecord.AssociateToWorkspace(workspace);
                    transaction.AddRecord(applicationGroupRecord, false);
                    break;
                case RecordEventType.Update:
                    transaction.Update(eventData.Data);
                    break;
                case RecordEventType.Remove:
                    state.ProcessRecordRemoval(transaction, eventData.Data);
                    break;
            }
        }

        /// <summary>
        /// An added session is kept only if its data has an AzResourceGroup property. Its folder
        /// path still comes from AvdResourceGroupGuid inside
        /// CreateAzureResourceRecordWithFolderPath. Unlike the workspace and host pool cases, the
        /// session's data is also copied into the new record.
        /// </summary>
        private void HandleAvdUserSessionEvent(RecordEvent eventData, ExtensionSourceChannelState state, DBTransaction transaction)
        {
            switch (eventData.EventType)
            {
                case RecordEventType.Add:
                    var connection = state.ExtensionConnection as paAzureConnection;

                    var succeeded = TryGetFolderPath(
                                            connection,
                                            eventData.Data,
                                            "AzResourceGroup",
                                            out var resourceGroupPath);
                    if (!succeeded)
                    {
                        // A session without a resource group name is dropped with no log entry.
                        return;
                    }

                    var userSessionRecord = CreateAzureResourceRecordWithFolderPath<paAvdUserSession>(eventData.Data);
                    var result = userSessionRecord.UpdateRecordData(eventData.Data);
                    transaction.AddRecord(userSessionRecord, false);
                    break;
                case RecordEventType.Update:
                    transaction.Update(eventData.Data);
                    break;
                case RecordEventType.Remove:
                    eventData.Data.TableName = "AvdUserSessions";
                    state.ProcessRecordRemoval(transaction, eventData.Data);
                    break;
            }
        }

        /// <summary>
        /// Adds are built by CreateAvdRemoteAppRecord, which returns null when the AzResourceGroup
        /// property is missing; such an add is skipped.
        /// </summary>
        private void HandleAvdRemoteAppEvent(RecordEvent eventData, ExtensionSourceChannelState state, DBTransaction transaction)
        {
            switch (eventData.EventType)
            {
                case RecordEventType.Add:
                    var remoteAppRecord = CreateAvdRemoteAppRecord(eventData.Data) as paAvdRemoteApp;

                    if (remoteAppRecord == null)
                    {
                        return;
                    }

                    var result = remoteAppRecord.UpdateRecordData(eventData.Data);

                    transaction.AddRecord(remoteAppRecord, false);
                    break;
                case RecordEventType.Update:
                    // Updates and removals of remote apps are applied to the ProcessGroups table
                    // rather than AvdRemoteApps, by rewriting the event's table name first.
                    eventData.Data.TableName = "ProcessGroups";
                    transaction.Update(eventData.Data);
                    break;
                case RecordEventType.Remove:
                    eventData.Data.TableName = "ProcessGroups";
                    state.ProcessRecordRemoval(transaction, eventData.Data);
                    break;
            }
        }

        /// <summary>
        /// The creation params are cast with `as`, so a different params type gives null, which
        /// EnsureNotNull is then called on. The record is created before the resource group check,
        /// so a missing AzResourceGroup property discards an already created record and returns
        /// null. The folder path is the connection path plus the lowercased group name.
        /// </summary>
        private paRecord CreateAvdRemoteAppRecord(ZalriVioRecordData recordData)
        {
            var recordCreationParams = m_recordsDB.CreateCreationParams(recordData) as AvdRemoteAppCreationParams;
            recordCreationParams.EnsureNotNull("AVD remote app creation params were not initialized correctly.");
            recordCreationParams.Connection = Channel.Connection as paAzureConnection;
            recordCreationParams.InformationSourceId = Channel.Connection.oGuid;
            var record = m_recordsDB.CreateRecord(recordCreationParams);

            var isSuccessful = TryGetFolderPath(recordCreationParams.Connection, recordData, "AzResourceGroup", out var resourceGroupPath);
            if (!isSuccessful)
            {
                return null;
            }

            record.sFolderPath = resourceGroupPath;

            return record;
        }

        /// <summary>
        /// Uses hard casts, so creation params that are not an AzureResourceCreationParam, or a
        /// created record that is not TAzureResourceRecord, throw InvalidCastException. Record data
        /// is not copied into the record here.
        /// </summary>
        private TAzureResourceRecord CreateAzureResourceRecordWithFolderPath<TAzureResourceRecord>(ZalriVioRecordData recordData)
            where TAzureResourceRecord : paAzureBaseRecord
        {
            var recordCreationParams = (AzureResourceCreationParam)m_recordsDB.CreateCreationParams(recordData);

            recordCreationParams.InformationSourceId = Channel.Connection.oGuid;
            recordCreationParams.Connection = (paAzureConnection)Channel.Connection;

            var record = (TAzureResourceRecord)m_recordsDB.CreateRecord(recordCreationParams);

            // With no AvdResourceGroupGuid, the folder path is left as CreateRecord set it. With a
            // GUID whose resource group is not found, the folder path becomes null.
            var resourceGroupGuid = recordData.GetPropertyValueOrDefault("AvdResourceGroupGuid", null)?.ToString();

            if (!string.IsNullOrEmpty(resourceGroupGuid))
            {
                var resourceGroup = AzureRecordLookup.GetResourceGroup(m_recordsDB, resourceGroupGuid);
                record.sFolderPath = resourceGroup?.Path;
            }

            return record;
        }

        /// <summary>
        /// Unlike the generic helper, this one copies the full record data into the new record and
        /// sets no folder path; callers attach the parent afterwards.
        /// </summary>
        private paRecord CreateAzureResourceRecord(ZalriVioRecordData recordData)
        {
            var recordCreationParams = m_recordsDB.CreateCreationParams(recordData) as AzureResourceCreationParam;
            recordCreationParams.EnsureNotNull("Azure resource creation param was not initialized correctly.");
            recordCreationParams.Connection = Channel.Connection as paAzureConnection;
            recordCreationParams.InformationSourceId = Channel.Connection.oGuid;
            var record = m_recordsDB.CreateRecord(recordCreationParams);

            var result = record.UpdateRecordData(recordData);

            return record;
        }

        /// <summary>
        /// Builds a tree item whose ObjectGuid is the record ID and whose parent is parentGuid. The
        /// name comes from the Name property through Convert.ToString, and stays null when the
        /// property is absent.
        /// </summary>
        private static TRepositoryTreeItemType CreateFolderTreeItemFromRecordData<TRepositoryTreeItemType>(ZalriVioRecordData recordData, string parentGuid)
            where TRepositoryTreeItemType : cuAzureFolderTreeItem, new()
        {
            var propertiesIndex = recordData.GetPropertiesIndex();

            var resourceGroupName = null as string;
            if (propertiesIndex.TryGetValue("Name", out var resourceGroupObject))
            {
                resourceGroupName = Convert.ToString(resourceGroupObject);
            }

            var resourceGroup = new TRepositoryTreeItemType();
            resourceGroup.ObjectGuid = recordData.RecordId;
            resourceGroup.ParentGuid = parentGuid;
            resourceGroup.sName = resourceGroupName;

            return resourceGroup;
        }

        /// <summary>
        /// An added machine needs the AZVMResourceGroupName property for its folder path. Tenant,
        /// subscription and parent folder path are written into the event data before the record is
        /// created, so CreateAzureResourceRecord copies them into the record. The tenant value is
        /// the connection's service URL.
        /// </summary>
        private void HandleAzureMachineEvent(RecordEvent eventData, ExtensionSourceChannelState state, DBTransaction transaction)
        {
            switch (eventData.EventType)
            {
                case RecordEventType.Add:
                    var connection = state.ExtensionConnection as paAzureConnection;

                    var succeeded = TryGetFolderPath(
                                                    connection,
                                                    eventData.Data,
                                                    "AZVMResourceGroupName",
                                                    out var resourceGroupPath);
                    if (!succeeded)
                    {
                        s_logger.Warn($"Azure machine record '{eventData.Data.RecordId}' was not added: it has no 'AZVMResourceGroupName' property. Later updates for this record will be ignored until the extension reconnects.");
                        return;
                    }

                    eventData.Data
                        .AddOrUpdateProperty("AzureTenantID", connection?.AzureConfiguration.ServiceUrl);
                    eventData.Data.AddOrUpdateProperty(
                        "AzureSubscriptionID",
                        connection?.AzureConfiguration.SubscriptionId);
                    eventData.Data
                        .AddOrUpdateProperty("AzureParentFolderPath", resourceGroupPath);

                    var resourceGroupGuid = eventData
                        .Data
                        .GetPropertyValueOrDefault("AZVMResourceGroupGuid", null)
                        .ToString();
                    var resourceGroup = AzureRecordLookup.GetResourceGroup(m_recordsDB, resourceGroupGuid);
                    var machineRecord =
                        CreateAzureResourceRecord(eventData.Data) as paAzureMachineRecord;
                    // The machine is attached to its resource group path and to the group record
                    // found by AZVMResourceGroupGuid.
                    machineRecord?.AssociateToParent(resourceGroupPath, resourceGroup);
                    transaction.AddRecord(machineRecord, true);
                    break;
                case RecordEventType.Update:
                    transaction.Update(eventData.Data);
                    break;
                case RecordEventType.Remove:
                    // A removal acts only if the machine is still stored. It is first detached
                    // from its resource group, which is looked up from the stored record's
                    // AZVMResourceGroupGuid, and then removed through the state.
                    var record = m_recordsDB.GetRecord("AzureComputer", eventData.Data.RecordId) as paAzureMachineRecord;

                    if (record != null)
                    {
                        var resourceGroupGuidForRecord = record
                            .GetPropertyValue("AZVMResourceGroupGuid") as string;
                        var resourceGroupForRecord = AzureRecordLookup.GetResourceGroup(m_recordsDB, resourceGroupGuidForRecord);
                        resourceGroupForRecord?.RemoveAzureComputer(record);

                        state.ProcessRecordRemoval(transaction, eventData.Data);
                    }

                    break;
            }
        }

        /// <summary>
        /// An added disk needs the AZVDResourceGroupName property. It is stamped and attached to
        /// its resource group the same way as a machine, using the AZVD properties.
        /// </summary>
        private void HandleVdiskEvent(RecordEvent eventData, ExtensionSourceChannelState state, DBTransaction transaction)
        {
            switch (eventData.EventType)
            {
                case RecordEventType.Add:
                    var connection = state.ExtensionConnection as paAzureConnection;

                    var succeeded = TryGetFolderPath(
                                                    connection,
                                                    eventData.Data,
                                                    "AZVDResourceGroupName",
                                                    out var resourceGroupPath);
                    if (!succeeded)
                    {
                        return;
                    }

                    eventData.Data
                        .AddOrUpdateProperty("AzureTenantID", connection?.AzureConfiguration.ServiceUrl);
                    eventData.Data
                        .AddOrUpdateProperty("AzureSubscriptionID", connection?.AzureConfiguration.SubscriptionId);
                    eventData.Data
                        .AddOrUpdateProperty("AzureParentFolderPath", resourceGroupPath);

                    var vdiskRecord = CreateAzureResourceRecord(eventData.Data) as paAzureDiskRecord;
                    var resourceGroupGuid = eventData
                                            .Data
                                            .GetPropertyValueOrDefault("AZVDResourceGroupGuid", null).ToString();
                    var resourceGroup = AzureRecordLookup.GetResourceGroup(m_recordsDB, resourceGroupGuid);
                    vdiskRecord?.AssociateToParent(resourceGroupPath, resourceGroup);
                    transaction.AddRecord(vdiskRecord, true);
                    break;
                case RecordEventType.Update:
                    // Updates and removals of disks are applied to the vDisks table by rewriting
                    // the event's table name.
                    eventData.Data.TableName = "vDisks";
                    transaction.Update(eventData.Data);
                    break;
                case RecordEventType.Remove:
                    eventData.Data.TableName = "vDisks";
                    state.ProcessRecordRemoval(transaction, eventData.Data);
                    var vdiskRecordRecordToDelete = m_recordsDB.GetRecord(eventData.Data.TableName, eventData.Data.RecordId) as paAzureDiskRecord;

                    if (vdiskRecordRecordToDelete != null)
                    {
                        // The stored disk is detached from the resource group named by its own
                        // AZVDResourceGroupGuid.
                        var resourceGroupGuidForRecord = vdiskRecordRecordToDelete.GetPropertyValue("AZVDResourceGroupGuid") as string;
                        var resourceGroupForRecord = AzureRecordLookup.GetResourceGroup(m_recordsDB, resourceGroupGuidForRecord);
                        resourceGroupForRecord?.RemoveAzureDisk(vdiskRecordRecordToDelete);
                        state.ProcessRecordRemoval(transaction, eventData.Data);
                    }
                    break;
            }
        }

        /// <summary>
        /// Folder data whose AzureType is SUBSCRIPTION is not written as a folder; the connection
        /// record takes such data through ExtractConnectionDataFromFolderEvent. The cast unboxes
        /// the property value and expects an AzureType value. Other folders are retargeted to the
        /// Folders table.
        /// </summary>
        private void HandleAzureFolderEvent(RecordEvent eventData, ExtensionSourceChannelState state, DBTransaction transaction)
        {
            var shouldSkip = eventData.Data.Properties.Any(c =>
                c.PropertyName.Equals("AzureType") &&
                (AzureType) c.Value == AzureType.SUBSCRIPTION);
            if (shouldSkip)
            {
                return;
            }

            eventData.Data.TableName = "Folders";

            HandleVolatileFolderEvent(eventData, state, transaction);
        }

        /// <summary>
        /// Resource group folders are created and removed through the repository tree inside the
        /// given transaction, not through AddRecord.
        /// </summary>
        private void HandleVolatileFolderEvent(RecordEvent eventData, ExtensionSourceChannelState state, DBTransaction transaction)
        {
            switch (eventData.EventType)
            {
                case RecordEventType.Add:
                    var connection = state.ExtensionConnection as paAzureConnection;
                    // The tree item is placed under the channel's GUID and named from the Name
                    // property.
                    var resourceGroup = CreateFolderTreeItemFromRecordData<cuAzureResourceGroupTreeItem>(eventData.Data, Channel.oGuid.ToString());
                    var volatileFolders = m_repositoryTree.CreateVolatileFolders(new[] {resourceGroup}, transaction, true);
                    var resourceGroupRecord = volatileFolders.First() as paAzureResourceGroup;
                    resourceGroupRecord?.AssociateToParent(connection);
                    // Path, tenant and subscription are written into the event data and then
                    // copied into the first created folder record. Its parent is the connection,
                    // and the tenant value is the connection's service URL.
                    eventData.Data.AddOrUpdateProperty("Path", resourceGroupRecord?.Path);

                    eventData.Data
                        .AddOrUpdateProperty("AzureTenantID", connection?.AzureConfiguration.ServiceUrl);
                    eventData.Data.AddOrUpdateProperty(
                        "AzureSubscriptionID",
                        connection?.AzureConfiguration.SubscriptionId);

                    var recordResult = volatileFolders.First().UpdateRecordData(eventData.Data);
                    break;
                case RecordEventType.Update:
                    transaction.Update(eventData.Data);
                    break;
                case RecordEventType.Remove:
                    var folderPaths = new List<string>();
                    // The list given to RemoveVolatileFolders holds the record ID. The folder is
                    // removed from the tree before the record removal runs on the same
                    // transaction.
                    folderPaths.Add(eventData.Data.RecordId);
                    m_repositoryTree.RemoveVolatileFolders(folderPaths, transaction, true);

                    state.ProcessRecordRemoval(transaction, eventData.Data);
                    break;
            }
        }

        #endregion
    }
}
