/*
 * Keeps the records database in step with one NetScaler extension channel. SetupSource registers
 * callbacks on the extension source. Each snapshot is written in a Connectivity transaction: the
 * connection is marked successful, the channel weight is updated, and the snapshot is merged. Only
 * after the commit does the channel status change. Event batches are written in their own
 * SourceUpdates transaction. MergeSnapshot turns a snapshot into Add, Snapshot and Remove events
 * by comparing it with the records already stored for the channel. HandleExtensionsEvents groups
 * those events by type, orders them by table, and writes each group. OnChannelDisconnected writes
 * a single update that marks the NetScaler record disconnected and resets its counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Logic;
using ZalriVio.Logic.Calculators;
using ZalriVio.Logic.Models;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public partial class NetScalerSourceEventHandler : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        /// <summary>
        /// Used to open transactions, read the records stored for this channel's source, and build
        /// creation parameters and new resource records.
        /// </summary>
        private IRecordsDB m_RecordDB;
        /// <summary>
        /// Optional: HandleExtensionsEvents skips the location notification when this is null.
        /// </summary>
        private ILocationChangesDispatcher m_locationDispatcher;
        private IInformationSourceEngine m_engine;
        /// <summary>
        /// Updated from every snapshot before the snapshot is merged.
        /// </summary>
        private BaseWeightCalculator m_weightCalculator;
        /// <summary>
        /// The only dependency the constructor rejects when null. It is told when the source
        /// closes.
        /// </summary>
        private readonly IMonitorWeightServiceManager m_monitorWeightServiceManager;

        /// <summary>
        /// HandleExtensionsEvents casts this to paNetScalerConnection to find the main NetScaler
        /// record. MergeSnapshot uses its oGuid to load the stored records.
        /// </summary>
        private IExtensionConnectionRecord m_Channel;
        public NetScalerSourceEventHandler(IRecordsDB recordsDB, IInformationSourceEngine engine, ILocationChangesDispatcher locationDispatcher,
            IExtensionConnectionRecord channel, BaseWeightCalculator weightCalculator,
            IMonitorWeightServiceManager monitorWeightServiceManager)
        {
            m_RecordDB = recordsDB;
            m_locationDispatcher = locationDispatcher;
            m_engine = engine;
            m_Channel = channel;
            m_weightCalculator = weightCalculator;
            // Every other argument is stored as given, without a null check.
            m_monitorWeightServiceManager = monitorWeightServiceManager ?? throw new ArgumentNullException(nameof(monitorWeightServiceManager));
        }

        /// <summary>
        /// The protected setter lets subclasses replace the connection record after construction.
        /// </summary>
        public IExtensionConnectionRecord Channel
        {
            get { return m_Channel; }
            protected set { m_Channel = value; }
        }

        /// <summary>
        /// Expects channelInfo.Record to be a paNetScalerConnection, because the next line reads it
        /// directly. The update is only queued on the caller's transaction; committing it is left
        /// to the caller.
        /// </summary>
        public void OnChannelDisconnected(ChannelInfo channelInfo, DBTransaction transaction)
        {
            paNetScalerConnection netscalerRecord = channelInfo.Record as paNetScalerConnection;
            // A record holding only the entity name and ID, so the update touches just the
            // properties added below.
            ZalriVioRecordData updateRecord = new ZalriVioRecordData(netscalerRecord.EntityName, netscalerRecord.ID);

            this.ResetPerformanceCountersToDefaultValue(updateRecord);
            updateRecord.AddOrUpdateProperty("IsConnected", false);
            updateRecord.AddOrUpdateProperty("SourceName", string.Empty);

            transaction.Update(updateRecord);
        }

        /// <summary>
        /// Uses the schema fields of the record's table. Only counter fields that are stored in the
        /// database and not internal are reset.
        /// </summary>
        private void ResetPerformanceCountersToDefaultValue(ZalriVioRecordData dataRecord)
        {
            foreach (var field in ZalriVioSchemaFactory.Schema.GetFields(dataRecord.TableName))
            {
                if (field.IsCounter == true && field.DBIgnore == false && field.InternalProperty == false)
                {
                    dataRecord.AddOrUpdateProperty(field.Name, PerfData.Reset);
                }
            }
        }

        /// <summary>
        /// Only registers callbacks here. The snapshot, events, error and close handlers run later,
        /// when the source raises them.
        /// </summary>
        public void SetupSource(ExtensionSourceChannelState state, ExtensionInformationSource source)
        {
            var netscalerRecord = source.Connection;
            var connection = source
                .OnDeploy(DeployVMAgent)
                .OnSettingsChangedRequest(settings => state.ExtensionConnection.HandleSettingsChangedFromServer(settings))
                .OnSnapshot(async snapshot =>
                {
                    // The agent-version check and the final status apply only when an agent is the
                    // data collector.
                    var anAgent = IsAgentAsDataCollector(netscalerRecord.AgentInfo);
                    if (anAgent)
                    {
                        ValidateAgentVersion(netscalerRecord.AgentVersion, (ExtensionTypes)state.InformationSource.Settings.ExtensionType);
                    }

                    // The connection update and the merged snapshot share this transaction, so
                    // they commit together.
                    DBTransaction transaction = m_RecordDB.CreateTransaction(DBTransactionType.Connectivity);
                    // Read before OnSuccessfullConnection is called, so it reflects the channel
                    // state from before this connection is recorded.
                    var shouldSyncSnapshot = this.ShouldSyncSnapshot(state);
                    state.OnSuccessfullConnection(transaction, netscalerRecord.Id);

                    m_weightCalculator.UpdateRecordWeight(state.ExtensionConnection, snapshot);
                    this.MergeSnapshot(state, snapshot, transaction, shouldSyncSnapshot);

                    // The commit comes before the status change, so the status changes only after
                    // the data is stored. If the commit throws, the status is left unchanged.
                    transaction.Commit();

                    if (anAgent)
                    {
                        // With an agent, the status depends on the agent version.
                        // OnSnapshotReceived is awaited only when that status is Connected.
                        var connectionState = this.GetConnectionStateAccordingToAgentVersion(netscalerRecord.AgentVersion, (ExtensionTypes)state.InformationSource.Settings.ExtensionType);
                        state.SetStatus(connectionState);

                        if (connectionState == ExtensionConnectionState.Connected)
                        {
                            await source.OnSnapshotReceived();
                        }
                    }
                    else
                    {
                        // Without an agent, every committed snapshot sets Connected.
                        state.SetStatus(ExtensionConnectionState.Connected);
                        await source.OnSnapshotReceived();
                    }
                })
                .OnEvents(events =>
                {
                    // Each event batch gets its own transaction and a single commit.
                    DBTransaction transaction = m_RecordDB.CreateTransaction(DBTransactionType.SourceUpdates);
                    this.HandleExtensionsEvents(state, events, transaction);
                    transaction.Commit();
                })
                .OnError(state.HandleConnectionError)
                .OnClose(() => m_monitorWeightServiceManager.UpdateAgentExtensionDisconnect(state.ExtensionConnection));

            // A local function so it can capture state. A deploy request only sets the
            // InstallingExtension status.
            void DeployVMAgent(DeployHypervisorEventArgs deployHypervisorEventArgs)
            {
                state.SetStatus(ExtensionConnectionState.InstallingExtension);
            }
        }

        /// <summary>
        /// True once the channel has ChannelInfo. Subclasses can override this to force or skip the
        /// comparison with stored records.
        /// </summary>
        protected virtual bool ShouldSyncSnapshot(ExtensionSourceChannelState state) => state.ChannelInfo != null;

        /// <summary>
        /// Builds one RecordEventCollection from the snapshot and hands it to
        /// HandleExtensionsEvents, with fromSnapshot set so the main NetScaler record is also
        /// refreshed.
        /// </summary>
        private void MergeSnapshot(ExtensionSourceChannelState state, ComputerSnapshot snapshot, DBTransaction transaction, bool shouldSync)
        {
            var events = new RecordEventCollection();

            // for the first time - just add all records without filtering
            if (!shouldSync)
            {
                // Flattens every record of every table in the snapshot into Add events, with no
                // database lookup.
                events.Events.AddMany(snapshot.ExtentionData.SelectMany(rt => rt.Records, (rt, dr) => new RecordEvent(RecordEventType.Add, dr)));
            }
            else
            {
                // Stored records for this source, keyed by ID case-insensitively. ToDictionary
                // throws if two IDs differ only by case, and the same applies to the snapshot
                // records on the next line.
                var snapshotRecordsDictionary = m_RecordDB.GetInformationSourceRecords(Channel.oGuid).ToDictionary(r => r.ID, StringComparer.InvariantCultureIgnoreCase);
                var newSnapshotRecordsDictionary = snapshot.ExtentionData.SelectMany(rt => rt.Records, (rt, dr) => dr).ToDictionary(it => it.RecordId, StringComparer.InvariantCultureIgnoreCase);

                // A snapshot record whose id is already stored for this channel becomes a
                // Snapshot event, and an unseen id becomes an Add event. Ids match
                // case-insensitively, so "LB1" and "lb1" count as the same record.
                var newRecords = newSnapshotRecordsDictionary.Select(it => snapshotRecordsDictionary.ContainsKey(it.Key) ? new RecordEvent(RecordEventType.Snapshot, it.Value) : new RecordEvent(RecordEventType.Add, it.Value));
                // A stored record that is absent from the new snapshot becomes a Remove
                // event. That event carries only the entity name and id.
                var removedRecords = snapshotRecordsDictionary.Where(it => !newSnapshotRecordsDictionary.ContainsKey(it.Key)).Select(it => new RecordEvent(RecordEventType.Remove, new ZalriVioRecordData(it.Value.EntityName, it.Value.ID)));
                // Example: stored {A, B} and snapshot {B, C} give Snapshot B and Add C here, then
                // Remove A on the next line.
                events.Events.AddMany(newRecords);
                events.Events.AddMany(removedRecords);

            }

            // Snapshot-derived events go through the same path as live events, only with
            // fromSnapshot set to true.
            HandleExtensionsEvents(state, events, transaction, true);
        }

        /// <summary>
        /// Takes one batch of events. When it comes from a snapshot, it first rebuilds the main
        /// NetScaler record. It then writes each event-type group in order and finally notifies the
        /// location dispatcher.
        /// </summary>
        protected virtual void HandleExtensionsEvents(ExtensionSourceChannelState state, RecordEventCollection informationEvents, DBTransaction transaction, bool fromSnapshot = false)
        {
            paNetScalerConnection netscalerConnection = Channel as paNetScalerConnection;

            if (fromSnapshot)
            {
                ZalriVioRecordData netscalerMainRecord = new ZalriVioRecordData(netscalerConnection.EntityName, netscalerConnection.ID);
                // The display name of the current alternative is stored as SourceName on the main
                // record.
                netscalerMainRecord.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);

                // The table name is matched ignoring case, and only the first match is used. The
                // Snapshot branch below compares the table name with ==, which is case-sensitive.
                var mainNetScalerRecordEvent = informationEvents.Events.Where(it => string.Compare(it.Data.TableName, "NetScalers", true) == 0).FirstOrDefault();
                if (mainNetScalerRecordEvent != null)
                {
                    if (mainNetScalerRecordEvent.Data != null)
                    {
                        SyncNetScalerRecordProperty(netscalerMainRecord, mainNetScalerRecordEvent.Data, netscalerConnection.Path);
                    }
                }

                // Any counter left unset by the sync is filled with NA before the main record is
                // updated.
                this.ValidateAllPerfomanceProperty(netscalerMainRecord);
                transaction.Update(netscalerMainRecord);
            }

            // Groups the event data by event type and orders the groups by the library's
            // event-type order. Within each group, records are sorted by the nested
            // TableOrderComparer built for that event type, so it ranks tables such as NetScalers
            // and LoadBalancers.
            var recordsPerType = informationEvents.Events.GroupBy(it => it.EventType, it => it.Data).OrderBy(it => global::FolderTreeSync.TableOrderComparer.GetEventTypeOrder(it.Key)).ToDictionary(it => it.Key, it => it.OrderBy(record => record, new TableOrderComparer(it.Key)));
            HashSet<paRecord> affectedRecords = new HashSet<paRecord>();
            
            foreach (var recordsOfType in recordsPerType)
            {
                var records = recordsOfType.Value;
                switch (recordsOfType.Key)
                {
                    case RecordEventType.Add:
                    case RecordEventType.Update:
                        // Add and Update are treated alike: both build resource records through
                        // HandleDataRecords.
                        this.HandleDataRecords(transaction, state, records);
                        break;
                    case RecordEventType.Snapshot:
                        // Snapshot records already exist, so each one is written as an update and
                        // no new record is created.
                        ZalriVioRecordQueue recordsQueue = new ZalriVioRecordQueue();
                        recordsQueue.EnqueueAll(records);
                        while (recordsQueue.Count > 0)
                        {
                            ZalriVioRecordData recordData = recordsQueue.Dequeue();

                            // The incoming NetScalers row is swapped for a record keyed to the
                            // connection's entity name and ID, carrying only the synced
                            // properties.
                            if (recordData.TableName == "NetScalers")
                            {
                                ZalriVioRecordData netscalerMainRecord = new ZalriVioRecordData(netscalerConnection.EntityName, netscalerConnection.ID);
                                SyncNetScalerRecordProperty(netscalerMainRecord, recordData, netscalerConnection.Path);
                                recordData = netscalerMainRecord;
                            }

                            transaction.Update(recordData);
                        }
                        break;
                    case RecordEventType.Remove:
                        // fromSnapshot is passed on, so removals found by MergeSnapshot are
                        // processed as snapshot-driven.
                        state.ProcessRecordRemovals(transaction, records, fromSnapshot);
                        break;
                }
            }

            // Called after all groups are written, with the set built above.
            if (m_locationDispatcher != null)
            {
                m_locationDispatcher.RecordsLocationChanged(affectedRecords);
            }
        }

        /// <summary>
        /// Fills each counter field that is missing from the record with NA, except SeverityLevel,
        /// which is matched ignoring case. Example: a NetScalers record without PacketCPU gets
        /// PacketCPU = NA, while SeverityLevel stays unset.
        /// </summary>
        private void ValidateAllPerfomanceProperty(ZalriVioRecordData dataRecord)
        {
            foreach (var field in ZalriVioSchemaFactory.Schema.GetFields(dataRecord.TableName))
            {
                if (dataRecord.Properties[field.Name] == null && field.IsCounter == true && string.Compare(field.Name, "SeverityLevel", true) != 0)
                {
                    dataRecord.AddOrUpdateProperty(field.Name, PerfData.NA);
                }
            }
        }

        /// <summary>
        /// Always sets IsConnected to true and the folder path. The listed properties are copied
        /// only when the source record has them, so missing ones stay unset on the target.
        /// </summary>
        private void SyncNetScalerRecordProperty(ZalriVioRecordData targetRecord, ZalriVioRecordData sourceRecord , string netScalerFolderPath)
        {
            targetRecord.AddOrUpdateProperty("IsConnected", true);
            targetRecord.AddOrUpdateProperty("NetScalerFolderPath", netScalerFolderPath);

            SyncNetScalerSingleRecordProperty("NetScalerName", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("ManagementIP", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("HostId", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("LastConfigDate", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("LastSaveDate", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("SavedConfig", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("NetScalerVersion", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("StartTime", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("PacketCPU", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("MemoryUsedPercentage", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("ManagementCPU", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("NetScalerBytesIn", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("NetScalerBytesOut", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("DaysSinceLastSave", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("TotalLBs", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("LBUp", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("LBDown", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("PercentageOfLBsUp", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("TotalGWs", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("GWUp", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("GWDown", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("PercentageOfGwsUp", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("HDXSessionsNumber", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("LBConnections", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("SSLUsers", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("DaysUntilNextCertificateExpiration", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("LicenseExpirationDate", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("DaysUntilNextLicenseExpiration", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("HACurrentNodeState", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("HAHeartbeatsReceiveRate", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("HAHeartbeatsSendRate", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("HASyncFailure", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("HASystemState", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("HASync", targetRecord, sourceRecord);
            SyncNetScalerSingleRecordProperty("HAPropagation", targetRecord, sourceRecord);
        }

        /// <summary>
        /// Copies nothing when the property is absent, so the target keeps whatever value it
        /// already had.
        /// </summary>
        private static void SyncNetScalerSingleRecordProperty(string propertyName, ZalriVioRecordData targetRecord, ZalriVioRecordData sourceRecord)
        {
            if (sourceRecord.HasProperty(propertyName))
            {
                targetRecord.AddOrUpdateProperty(propertyName, sourceRecord.GetPropertyValueOrDefault(propertyName));
            }
        }

        #region synchronization order
        /// <summary>
        /// Supplies the table ranking for this extension to the base FolderTreeSync comparer. How
        /// that ranking is applied for each event type is decided by the base class.
        /// </summary>
        internal class TableOrderComparer : global::FolderTreeSync.TableOrderComparer
        {
            public TableOrderComparer(RecordEventType recordEventType) : base(recordEventType) { }

            protected override Dictionary<string, int> CreateTableOrder()
            {
                return new Dictionary<string, int>
                {
                    ["NetScalers"] = 0,
                    ["LoadBalancers"] = 1,
                    ["HDXSessions"] = 2,
                    ["Gateways"] = 3,
                    ["NICs"] = 4,
                    ["LBServiceGroups"] = 5,
                    ["STAs"] = 6,
                    ["LBServices"] = 7
                };
            }
        }
        #endregion

        /// <summary>
        /// Stamps every incoming record with the folder path and parent NetScaler GUID, changing
        /// the caller's records. It then builds a resource record for the known tables, adds it to
        /// the channel state, and adds it to the transaction.
        /// </summary>
        private void HandleDataRecords(DBTransaction transaction, ExtensionSourceChannelState state, IEnumerable<ZalriVioRecordData> updateEvents, bool addToTransaction = true)
        {
            paNetScalerConnection netscaler = state.ExtensionConnection as paNetScalerConnection;
            // The parent GUID is taken from the connection's recordGuid and applied to every child
            // record in the batch.
            string ParentNetScalerGuid = netscaler.recordGuid.ToString();
            paNetScalerResourceRecord recordToUpdate = null;
            string netScalerFolderPath = null;
            
            foreach (ZalriVioRecordData record in updateEvents)
            {
                netScalerFolderPath = netscaler.Path;
                record.AddOrUpdateProperty("NetScalerFolderPath", netScalerFolderPath);
                record.AddOrUpdateProperty("NetScalerParentGuid", ParentNetScalerGuid);
                
                switch (record.TableName)
                {
                    case "LoadBalancers":
                        // Each as-cast yields null when the created record has a different type.
                        recordToUpdate = this.CreateResourceRecordInstance(netscaler, record) as paLoadBalancerRecord;
                        break;
                    case "HDXSessions":
                        recordToUpdate = this.CreateResourceRecordInstance(netscaler, record) as paHDXSessionRecord;
                        break;
                    case "Gateways":
                        recordToUpdate = this.CreateResourceRecordInstance(netscaler, record) as paGatewayRecord;
                        break;
                    case "NetScalers":
                        // No new record is created for the NetScalers table.
                        break;
                    case "NICs":
                        recordToUpdate = this.CreateResourceRecordInstance(netscaler, record) as paNICRecord;
                        break;
                    case "LBServiceGroups":
                        recordToUpdate = this.CreateResourceRecordInstance(netscaler, record) as paLBServiceGroupRecord;
                        break;
                    case "STAs":
                        recordToUpdate = this.CreateResourceRecordInstance(netscaler, record) as paSTARecord;
                        break;
                    case "LBServices":
                        recordToUpdate = this.CreateResourceRecordInstance(netscaler, record) as paLBServiceRecord;
                        break;
                    default:
                        break;
                }

                // Records that the cast turned into null are skipped.
                if (recordToUpdate != null)
                {
                    state.AppendRecord(recordToUpdate);
                    // addToTransaction keeps its default of true on the only call shown.
                    transaction.AddRecord(recordToUpdate, addToTransaction);
                }
            }
        }

        /// <summary>
        /// Asks the database for creation parameters that fit the record and requires them to be
        /// NetScalerCreationParams. It links them to the connection and its source GUID, then has
        /// the database create the record.
        /// </summary>
        private paRecord CreateResourceRecordInstance(
            paNetScalerConnection netscaler, ZalriVioRecordData record,
            Action<NetScalerCreationParams> additionalConfiguration = null)
        {
            NetScalerCreationParams netscalerCreationParams = this.m_RecordDB.CreateCreationParams(record) as NetScalerCreationParams;

            // Throws with this message when the database returned no parameters or parameters of
            // another type.
            netscalerCreationParams.EnsureNotNull("NetScaler resource creation param was not initialized correctly.");
            netscalerCreationParams.Connection = netscaler;
            netscalerCreationParams.InformationSourceId = netscaler.oGuid;
            // Runs last, so the optional callback can override the connection and source values
            // set above.
            additionalConfiguration?.Invoke(netscalerCreationParams);

            return this.m_RecordDB.CreateRecord(netscalerCreationParams);
        }
    }


}
