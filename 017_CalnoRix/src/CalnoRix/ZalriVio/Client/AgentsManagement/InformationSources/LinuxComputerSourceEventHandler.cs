/*
 * Applies the data a Linux computer extension channel reports to the records database. SetupSource
 * registers callbacks on the information source, and each callback that writes data opens its own
 * transaction. A snapshot marks the connection successful, updates the record weight and the
 * linked LDC connection, and then becomes Add, Snapshot and Remove events. Live event batches and
 * snapshot events both go through HandleExtensionsEvents, which groups them by event type and
 * sorts each group by table. On disconnect, counters and performance values are reset and the
 * status strings are written back.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Responses;
using ZalriVio.Utils.Extensions;
using FolderTreeSync;
using log4net;
using CalnoRix.Collections;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.ConfigurationManagement;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.LinuxDC;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    /// <summary>
    /// Serves one channel: Channel is fixed at construction, and the disconnect, path and event
    /// code cast it to paLinuxComputerRecord.
    /// </summary>
    public class LinuxComputerSourceEventHandler : IExtensionSourceEventHandler
    {
        private readonly IRecordsDB _recordsDB;
        private readonly ILocationChangesDispatcher _locationDispatcher;
        private readonly IInformationSourceEngine _engine;
        /// <summary>
        /// Recomputes the weight of the extension connection from each snapshot.
        /// </summary>
        private readonly BaseWeightCalculator m_WeightCalculator;
        /// <summary>
        /// Notified when the source closes; it is the only constructor argument that is
        /// null-checked.
        /// </summary>
        private readonly IMonitorWeightServiceManager m_MonitorWeightServiceManager;
        private static readonly ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// DisconnectChannel, UpdateLinuxConnectionPath and HandleExtensionsEvents read this as a
        /// paLinuxComputerRecord, while SetupSource's callbacks use the state's ExtensionConnection
        /// instead.
        /// </summary>
        public IExtensionConnectionRecord Channel { get; protected set; }

        public LinuxComputerSourceEventHandler(IRecordsDB recordsDB, 
            IInformationSourceEngine engine,
            ILocationChangesDispatcher locationDispatcher,
            IExtensionConnectionRecord channel, 
            BaseWeightCalculator weightCalculator,
            IMonitorWeightServiceManager monitorWeightServiceManager)
        {
            _recordsDB = recordsDB;
            _locationDispatcher = locationDispatcher;
            _engine = engine;
            Channel = channel;
            m_WeightCalculator = weightCalculator;
            // The other arguments are stored unchecked; _locationDispatcher is null-checked later,
            // before it is used.
            if (monitorWeightServiceManager == null) throw new ArgumentNullException("monitorWeightServiceManager");
            m_MonitorWeightServiceManager = monitorWeightServiceManager;
        }

        /// <summary>
        /// Precondition: channelInfo.Record is a paLinuxComputerRecord, because the as-cast result
        /// is dereferenced straight away.
        /// </summary>
        public void OnChannelDisconnected(ChannelInfo channelInfo, DBTransaction transaction)
        {
            logger.Debug("LinuxComputerSourceEventHandler - OnChannelDisconnected");
            var linuxComputer = channelInfo.Record as paLinuxComputerRecord;
            // A fresh record keyed by entity name and ID; the properties set below are written
            // through the single transaction.Update at the end.
            ZalriVioRecordData zalriVioRecordData = new ZalriVioRecordData(linuxComputer.EntityName, linuxComputer.ID);

            // Adds the linked LDC connection's update to the same transaction before the
            // computer's own update.
            FillLinuxConnectionData(transaction, linuxComputer);
            ResetCounters(zalriVioRecordData);
            ResetPerformanceProperties(zalriVioRecordData);
            // An ElapsedTime built from DateTime.MinValue replaces the last reported uptime.
            zalriVioRecordData.AddOrUpdateProperty("UpTime", new ElapsedTime(DateTime.MinValue));
            zalriVioRecordData.AddOrUpdateProperty("Status", linuxComputer.StatusString());
            zalriVioRecordData.AddOrUpdateProperty("ConnectionType", linuxComputer.ConnectionTypeString());

            transaction.Update(zalriVioRecordData);
        }

        /// <summary>
        /// Recomputes IsConnected on the LDC connection record, looked up in "Folders" by the
        /// computer's ExtensionGuid. It asks the engine via ConnectedLinuxComputersByGuid instead
        /// of writing false.
        /// </summary>
        private void FillLinuxConnectionData(DBTransaction transaction, paLinuxComputerRecord linuxComputer)
        {
            RecordProperty pExtensionGuid;
            // A missing property, a null value or an empty string all end the method without
            // writing anything.
            if (!linuxComputer.Properties.TryGetValue("ExtensionGuid", out pExtensionGuid) ||
                pExtensionGuid.Value == null || string.IsNullOrEmpty(pExtensionGuid.Value.ToString()))
            {
                // No Extension guid
                return;
            }

            // If the lookup finds nothing, or finds a record that is not a paLinuxDCConnection,
            // the as-cast gives null and the method returns.
            paLinuxDCConnection agent = _recordsDB.GetRecord("Folders", pExtensionGuid.Value.ToString()) as paLinuxDCConnection;
            if (agent == null)
            {
                return;
            }

            ZalriVioRecordData agentRecord = new ZalriVioRecordData(agent.EntityName, agent.ID);
            agentRecord.AddOrUpdateProperty("IsConnected", _engine.ConnectedLinuxComputersByGuid(pExtensionGuid.Value.ToString()));
            transaction.Update(agentRecord);
        }

        private void ResetPerformanceProperties(ZalriVioRecordData linuxComputerRecord)
        {
            linuxComputerRecord.AddOrUpdateProperty("AvgUserInputDelay", PerfData.NA);
            linuxComputerRecord.AddOrUpdateProperty("MaxUserInputDelay", PerfData.NA);
        }

        /// <summary>
        /// Walks every schema field of the record's table. Only counters that are neither DBIgnore
        /// nor InternalProperty get PerfData.Reset; for example, a counter marked DBIgnore keeps
        /// its value.
        /// </summary>
        private void ResetCounters(ZalriVioRecordData linuxComputerRecord)
        {
            logger.Debug("LinuxComputerSourceEventHandler - ResetCounters");
            foreach (ZalriVioFieldDescriptor fieldDescriptor in ZalriVioSchemaFactory.Schema.GetFields(linuxComputerRecord.TableName))
            {
                if (fieldDescriptor.IsCounter && !fieldDescriptor.DBIgnore && !fieldDescriptor.InternalProperty)
                {
                    linuxComputerRecord.AddOrUpdateProperty(fieldDescriptor.Name, PerfData.Reset);
                }
            }
        }

        /// <summary>
        /// Registers one callback per source notification through the fluent chain. Snapshot and
        /// event callbacks each create and commit their own transaction. The error callback hands
        /// its transaction to DisconnectChannel, which commits it.
        /// </summary>
        public void SetupSource(ExtensionSourceChannelState state, ExtensionInformationSource source)
        {
            AgentConnection connection = source.Connection;
            // The settings and install-status callbacks use this cast result, so they expect the
            // connection to implement ILinuxExtensionConnectionRecord.
            ILinuxExtensionConnectionRecord linuxComputerRecord = state.ExtensionConnection as ILinuxExtensionConnectionRecord;

            source.OnDeploy(deployArgs => state.SetStatus(ExtensionConnectionState.InstallingExtension))
                .OnSettingsChangedRequest(vmConnectionSettings => linuxComputerRecord.HandleSettingsChangedFromServer(vmConnectionSettings))
                .OnLinuxInstallStatusRequest(status => HandleInstallationStatus(status, linuxComputerRecord))
                .OnSnapshot(snapshot =>
                {
                    var transaction = _recordsDB.CreateTransaction(DBTransactionType.Connectivity);
                    // Evaluated before OnSuccessfullConnection runs, so the diff-or-add choice
                    // reflects the state as it was when the snapshot arrived.
                    var shouldSyncSnapshot = ShouldSyncSnapshot(state);
                    state.OnSuccessfullConnection(transaction, connection.Id);
                    m_WeightCalculator.UpdateRecordWeight(state.ExtensionConnection, snapshot);
                    // Writes LDCPath on the computer and IsConnected=true on its LDC connection,
                    // inside the same Connectivity transaction.
                    UpdateLinuxConnectionPath(transaction);
                    state.SetStatus(ExtensionConnectionState.Connected);
                    // Snapshot events are applied before the single commit, so connection success
                    // and record changes land together.
                    ProcessSnapshot(state, snapshot, transaction, shouldSyncSnapshot);
                    transaction.Commit();
                })
                .OnEvents(informationEvents =>
                {
                    // Live batches use a SourceUpdates transaction, and fromSnapshot keeps its
                    // default of false.
                    var transaction = _recordsDB.CreateTransaction(DBTransactionType.SourceUpdates);
                    HandleExtensionsEvents(state, informationEvents, transaction);
                    transaction.Commit();
                })
                .OnError(ex =>
                {
                    // The error is recorded on the state first, because DisconnectChannel reads
                    // state.LastAlternativeError when the source is faulted.
                    state.HandleConnectionError(ex);
                    var transaction = _recordsDB.CreateTransaction(DBTransactionType.Connectivity);
                    DisconnectChannel(state, source.IsFaulted, transaction);
                })
                .OnClose(() => m_MonitorWeightServiceManager.UpdateAgentExtensionDisconnect(state.ExtensionConnection));
        }

        /// <summary>
        /// The status is applied to the connection record and then flushed through FlushStateToDB
        /// on _recordsDB; no transaction is created here.
        /// </summary>
        private void HandleInstallationStatus(LinuxInstallationStatus status, ILinuxExtensionConnectionRecord linuxConnection)
        {
            linuxConnection.HandleInstalltionStatusFromServer(status);
            linuxConnection.FlushStateToDB(_recordsDB);
        }

        /// <summary>
        /// Acts only when Channel is a paLinuxComputerRecord. It sets Disconnected, or Error with
        /// the last alternative error when faulted, then writes the status strings and commits.
        /// </summary>
        private void DisconnectChannel(ExtensionSourceChannelState state, bool isFaulted, DBTransaction transaction)
        {
            paLinuxComputerRecord linuxRecord = Channel as paLinuxComputerRecord;
            if (linuxRecord == null)
            {
                return;
            }

            if (!isFaulted)
            {
                state.SetStatus(ExtensionConnectionState.Disconnected);
            }
            else
            {
                state.SetStatus(ExtensionConnectionState.Error, state.LastAlternativeError);
            }

            ZalriVioRecordData cRecord = new ZalriVioRecordData(linuxRecord.EntityName, linuxRecord.ID);
            cRecord.AddOrUpdateProperty("Status", linuxRecord.StatusString());
            cRecord.AddOrUpdateProperty("ConnectionType", linuxRecord.ConnectionTypeString());
            transaction.Update(cRecord);
            transaction.Commit();
        }

        /// <summary>
        /// Returns before writing anything when the ExtensionGuid property is absent. If no LDC
        /// connection is found, LDCPath is still written, as null.
        /// </summary>
        private void UpdateLinuxConnectionPath(DBTransaction transaction)
        {
            string ldcPath = null;
            paLinuxComputerRecord linuxRecord = Channel as paLinuxComputerRecord;
            RecordProperty pExtensionGuid;
            if (!linuxRecord.Properties.TryGetValue("ExtensionGuid", out pExtensionGuid))
            {
                return;
            }

            // Unlike FillLinuxConnectionData, this does not check the guid value for null or empty
            // before calling ToString.
            paLinuxDCConnection agent = _recordsDB.GetRecord("Folders", pExtensionGuid.Value.ToString()) as paLinuxDCConnection;
            if (agent != null)
            {
                ldcPath = agent.Path;
                ZalriVioRecordData agentRecord = new ZalriVioRecordData(agent.EntityName, agent.ID);
                agentRecord.AddOrUpdateProperty("IsConnected", true);
                transaction.Update(agentRecord);
            }

            ZalriVioRecordData linuxComputerRecord = new ZalriVioRecordData(linuxRecord.EntityName, linuxRecord.ID);
            linuxComputerRecord.AddOrUpdateProperty("LDCPath", ldcPath);
            transaction.Update(linuxComputerRecord);
        }

        /// <summary>
        /// Chooses between diffing the snapshot against stored records (true) and adding every
        /// snapshot record (false); subclasses may override it.
        /// </summary>
        protected virtual bool ShouldSyncSnapshot(ExtensionSourceChannelState state)
        {
            return state.ChannelInfo != null;
        }

        /// <summary>
        /// Turns a snapshot into events. Example with diffing: stored IDs {A, B} and snapshot {b,
        /// C} give a Snapshot for b (matching is case-insensitive), an Add for C and a Remove for
        /// A.
        /// </summary>
        private void ProcessSnapshot(
            ExtensionSourceChannelState state,
            ComputerSnapshot snapshot,
            DBTransaction transaction, bool shouldSyncSnapshot)
        {
            RecordEventCollection informationEvents = new RecordEventCollection();

            if (!shouldSyncSnapshot)
            {
                informationEvents.Events.AddMany(
                    snapshot.ExtentionData.SelectMany(t => t.Records.Select(r => new RecordEvent(RecordEventType.Add, r))));
            }
            else
            {
                // Keys are case-insensitive, so two IDs that differ only in case make ToDictionary
                // throw, and the same holds for snapshot RecordIds.
                var exitingRecords = _recordsDB.GetInformationSourceRecords(Channel.oGuid).ToDictionary(r => r.ID,
                    StringComparer.InvariantCultureIgnoreCase);
                var snapshotRecords = snapshot.ExtentionData.SelectMany(t => t.Records)
                    .ToDictionary(r => r.RecordId, StringComparer.InvariantCultureIgnoreCase);

                // A snapshot record that is already stored becomes a Snapshot event, which overwrites
                // its values. A record not yet stored becomes an Add.
                var add = snapshotRecords.Select(r =>
                {
                    if (!exitingRecords.ContainsKey(r.Key))
                        return new RecordEvent(RecordEventType.Add, r.Value);
                    return new RecordEvent(RecordEventType.Snapshot, r.Value);
                });

                // Remove events carry only the entity name and ID, which is enough to identify the
                // stored record.
                var remove = exitingRecords.Where(r => !snapshotRecords.ContainsKey(r.Key))
                    .Select(r => new RecordEvent(RecordEventType.Remove,
                        new ZalriVioRecordData(r.Value.EntityName, r.Value.ID)));
                informationEvents.Events.AddMany(add);
                informationEvents.Events.AddMany(remove);
            }
            // fromSnapshot=true makes the handler rebuild the computer record and flags added
            // records as coming from a snapshot.
            HandleExtensionsEvents(state, informationEvents, transaction, true);
        }
        /// <summary>
        /// Shared by live batches and snapshots. Events are grouped by type, the groups are ordered
        /// with the base comparer's event-type order, and records inside each group are sorted with
        /// the nested TableOrderComparer (Computers, Processes, LogicalDisks). Each group is then
        /// applied.
        /// </summary>
        protected virtual void HandleExtensionsEvents(ExtensionSourceChannelState state,
            RecordEventCollection informationEvents, DBTransaction transaction, bool fromSnapshot = false)
        {
            paLinuxComputerRecord linuxRecord = Channel as paLinuxComputerRecord;
            // For snapshots, the computer record gets unset counters reset and SourceName set. The
            // first event whose table is "Computers" (compared case-insensitively) supplies its
            // performance data.
            if (fromSnapshot)
            {
                ZalriVioRecordData cRecord = new ZalriVioRecordData(linuxRecord.EntityName, linuxRecord.ID);
                ResetCounterForMissingRecord(cRecord);
                cRecord.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);
                RecordEvent compPerfEvent = informationEvents.Events.Where(e => string.Compare(e.Data.TableName, "Computers", true) == 0).FirstOrDefault();
                if (compPerfEvent != null && compPerfEvent.Data != null)
                {
                    CopyComputerDataToComputerRecord(cRecord, compPerfEvent.Data, linuxRecord.Path, linuxRecord.StatusString(), linuxRecord.ConnectionTypeString());
                }
                transaction.Update(cRecord);
            }

            // global:: reaches the base comparer's static GetEventTypeOrder, while the unqualified
            // TableOrderComparer names the nested subclass with its own table order. The per-group
            // OrderBy is lazy and is evaluated when the group is enumerated.
            var orderedEvents = informationEvents.Events.GroupBy(e => e.EventType, e => e.Data)
                .OrderBy(g => global::FolderTreeSync.TableOrderComparer.GetEventTypeOrder(g.Key))
                .ToDictionary(g => g.Key, g => g.OrderBy(r => r, new TableOrderComparer(g.Key)));

            var clsRecords = new HashSet<paRecord>();

            foreach (var kvp in orderedEvents)
            {
                switch (kvp.Key)
                {
                    // Add and Update share one path: computer data updates the channel's record,
                    // and process and disk rows become machine-resource records.
                    case RecordEventType.Add:
                    case RecordEventType.Update:
                        HandleAddOrUpdate(transaction, state, kvp.Value, fromSnapshot);
                        break;
                    // Snapshot rows are written as plain updates in queue order. A row whose table
                    // is exactly "Computers" is first redirected onto the channel's own computer
                    // record.
                    case RecordEventType.Snapshot:
                    {
                        var queue = new ZalriVioRecordQueue();
                        queue.EnqueueAll(kvp.Value);
                        while (queue.Count > 0)
                        {
                            ZalriVioRecordData item = queue.Dequeue();
                            if (item.TableName == "Computers")
                            {
                                ZalriVioRecordData cRecord = new ZalriVioRecordData(linuxRecord.EntityName, linuxRecord.ID);
                                CopyComputerDataToComputerRecord(cRecord, item, linuxRecord.Path, linuxRecord.StatusString(), linuxRecord.ConnectionTypeString());
                                item = cRecord;
                            }

                            transaction.Update(item);
                        }
                        break;
                            
                    }
                    // Removals are delegated to the channel state, together with the fromSnapshot
                    // flag.
                    case RecordEventType.Remove:
                        state.ProcessRecordRemovals(transaction, kvp.Value, fromSnapshot);
                        break;
                }
            }
            // The dispatcher is optional and is called once after all groups have been applied.
            if (_locationDispatcher != null)
            {
                _locationDispatcher.RecordsLocationChanged(clsRecords);
            }
        }

        /// <summary>
        /// Counter fields whose property is null on c get a default. SeverityLevel is skipped,
        /// configurable stress counters get eConfigurableSeverityLevel.None, and every other
        /// counter gets PerfCounterUpdateRequest.NA.
        /// </summary>
        private void ResetCounterForMissingRecord(ZalriVioRecordData c)
        {
            foreach (ZalriVioFieldDescriptor fieldDescriptor in ZalriVioSchemaFactory.Schema.GetFields(c.TableName))
            {
                if (c.Properties[fieldDescriptor.Name] == null && fieldDescriptor.IsCounter)
                {
                    if (string.Compare(fieldDescriptor.Name, "SeverityLevel", true) == 0)
                    {
                        continue;
                    }

                    if (fieldDescriptor.CounterUpdateBehavior != null && fieldDescriptor.CounterUpdateBehavior.IsCounfigurableStressCounter)
                    {
                        c.AddOrUpdateProperty(fieldDescriptor.Name, eConfigurableSeverityLevel.None);
                        continue;
                    }
                    c.AddOrUpdateProperty(fieldDescriptor.Name, PerfCounterUpdateRequest.NA);
                }
            }
        }

        /// <summary>
        /// Writes the given status and connection type, then copies a fixed list of performance and
        /// OS properties. Each one is copied only if the source has it, so missing values leave the
        /// target unchanged.
        /// </summary>
        private void CopyComputerDataToComputerRecord(ZalriVioRecordData zalriVioRecord, ZalriVioRecordData computer, string linuxPath, string status, string connectionType)
        {
            zalriVioRecord.AddOrUpdateProperty("Status", status);
            zalriVioRecord.AddOrUpdateProperty("ConnectionType", connectionType);
            CopyPropertyData("MemoryInUse", zalriVioRecord, computer);
            CopyPropertyData("CPU", zalriVioRecord, computer);
            CopyPropertyData("UpTime", zalriVioRecord, computer);
            CopyPropertyData("UptimeInDays", zalriVioRecord, computer);
            CopyPropertyData("UptimeTimespan", zalriVioRecord, computer);
            CopyPropertyData("AvgDiskQueue", zalriVioRecord, computer);
            CopyPropertyData("DiskTransfersPerSec", zalriVioRecord, computer);
            CopyPropertyData("NetTotalData", zalriVioRecord, computer);
            CopyPropertyData("PagingFile", zalriVioRecord, computer);
            CopyPropertyData("SystemDriveFreeSpace", zalriVioRecord, computer);
            CopyPropertyData("NetReceivedData", zalriVioRecord, computer);
            CopyPropertyData("NetSentData", zalriVioRecord, computer);

            // iTotalRAM is copied only when it is present and greater than zero; for example, a
            // reported 0 leaves the stored value alone. The value is unboxed as ulong, so any
            // other boxed type would throw InvalidCastException.
            if (computer.HasProperty("iTotalRAM"))
            {
                if ((ulong)computer.Properties["iTotalRAM"].Value > 0)
                {
                    zalriVioRecord.AddOrUpdateProperty("iTotalRAM", computer.GetPropertyValueOrDefault("iTotalRAM"));
                }
            }
            CopyPropertyData("sOSCaption", zalriVioRecord, computer);
            CopyPropertyData("NetERRIn", zalriVioRecord, computer);
            CopyPropertyData("NetERROut", zalriVioRecord, computer);
            CopyPropertyData("ServerLocalTime", zalriVioRecord, computer);
            CopyPropertyData("sSystemType", zalriVioRecord, computer);
            CopyPropertyData("TotalProcesses", zalriVioRecord, computer);
            CopyPropertyData("MonitoredProcesses", zalriVioRecord, computer);
            CopyPropertyData("AvgDiskReadPerSec", zalriVioRecord, computer);
            CopyPropertyData("AvgDiskWritePerSec", zalriVioRecord, computer);
            CopyPropertyData("sPhysicalAddresses", zalriVioRecord, computer);
            CopyPropertyData("iCPUCount", zalriVioRecord, computer);
        }

        private static void CopyPropertyData(string propName, ZalriVioRecordData zalriVioRecord, ZalriVioRecordData computer)
        {
            if (computer.HasProperty(propName))
            {
                zalriVioRecord.AddOrUpdateProperty(propName, computer.GetPropertyValueOrDefault(propName));
            }
        }
        
        /// <summary>
        /// Computers rows update the agent's own computer record. Processes and LogicalDisks rows
        /// are turned into machine-resource records through CreateLinuxMachineResource.
        /// </summary>
        private void HandleAddOrUpdate(DBTransaction transaction, ExtensionSourceChannelState state,
            IEnumerable<ZalriVioRecordData> data, bool fromSnapshot = true)
        {
            paLinuxComputerRecord agentConnection = state.ExtensionConnection as paLinuxComputerRecord;
            string cAgentConnectionGuid = agentConnection.recordGuid.ToString();
            paMachineResourceRecord mr = null;

            foreach (var c in data)
            {
                string path = agentConnection.Path;
                switch (c.TableName)
                {
                    case "Computers":
                        ZalriVioRecordData zalriVioRecord = new ZalriVioRecordData(agentConnection.EntityName, agentConnection.ID);
                        CopyComputerDataToComputerRecord(zalriVioRecord, c, agentConnection.sFolderPath, agentConnection.StatusString(), agentConnection.ConnectionTypeString());
                        transaction.Update(zalriVioRecord);
                        break;
                    case "Processes":
                        // If CreateRecord returns a record of another type, the as-cast makes mr
                        // null.
                        mr = CreateLinuxMachineResource(agentConnection, c) as paLinuxProcessRecord;
                        break;
                    case "LogicalDisks":
                        mr = CreateLinuxMachineResource(agentConnection, c) as paLinuxLogicalDiskRecord;
                        // Disk records are also linked to their computer through ComputerGuid.
                        mr?.SetPropertyData("ComputerGuid", agentConnection.GetRecordIdentifier().ToString());
                        break;
                }

                // Only a non-null mr is appended to the state and added to the transaction,
                // flagged with fromSnapshot.
                if (mr == null) continue;
                state.AppendRecord(mr);
                transaction.AddRecord(mr, fromSnapshot);
            }
        }

        /// <summary>
        /// Gets creation parameters for the row from the DB and expects a
        /// MachineResourceCreationParam. It sets ComputerType.Other, the owning machine and the
        /// computer's oGuid as the information source, and applies the optional transform last so
        /// that it can override them.
        /// </summary>
        private paRecord CreateLinuxMachineResource(paLinuxComputerRecord agentConnection, ZalriVioRecordData zalriVioRow , Action<MachineResourceCreationParam> transformParams = null)
        {
            MachineResourceCreationParam param = _recordsDB.CreateCreationParams(zalriVioRow) as MachineResourceCreationParam;
            param.ComputerType = ComputerType.Other;
            param.Machine = agentConnection;
            param.InformationSourceId = agentConnection.oGuid;
            transformParams?.Invoke(param);
            return _recordsDB.CreateRecord(param);
        }

        /// <summary>
        /// Supplies this handler's table order to the base comparer, so that within an event-type
        /// group Computers rows sort before Processes and Processes before LogicalDisks.
        /// </summary>
        internal class TableOrderComparer : global::FolderTreeSync.TableOrderComparer
        {
            public TableOrderComparer(RecordEventType eventType) : base(eventType)
            {
            }

            protected override Dictionary<string, int> CreateTableOrder()
            {
                return new Dictionary<string, int>
                {
                    ["Computers"] = 0,
                    ["Processes"] = 1,
                    ["LogicalDisks"] = 2
                };
            }
        }
    }
}
