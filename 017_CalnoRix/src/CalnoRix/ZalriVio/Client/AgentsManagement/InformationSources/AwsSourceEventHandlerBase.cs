/*
 * Keeps the records database in step with an AWS extension channel, driven by callbacks that
 * SetupSource registers on an information source. A snapshot is diffed against the records already
 * cached for the channel and becomes Created, UpdatedProperty and Removed events. Those events
 * then go through the same HandleExtensionsEvents path as live events. Each snapshot or event
 * batch runs in its own transaction, which is committed once handling finishes. Incoming
 * "AwsFolder" data is copied onto the channel's own connection record. When the channel
 * disconnects, that record's counters are reset and it is marked not connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public abstract partial class AwsSourceEventHandlerBase : BackwardCompatibilitySupport , IExtensionSourceEventHandler
    {
        /// <summary>
        /// May be null, because the constructor stores it unchecked; it is null-checked before its
        /// single use at the end of HandleExtensionsEvents.
        /// </summary>
        private readonly ILocationChangesDispatcher _locationDispatcher;
        private readonly BaseWeightCalculator _weightCalculator;
        /// <summary>
        /// This is the only dependency the constructor rejects when null; the OnClose callback uses
        /// it to report the disconnect.
        /// </summary>
        private readonly IMonitorWeightServiceManager _monitorWeightServiceManager;
        protected readonly IRecordsDB _recordsDB;

        /// <summary>
        /// HandleExtensionsEvents casts this to paAwsConnection, and the snapshot diff uses its
        /// oGuid to load the cached records.
        /// </summary>
        private IExtensionConnectionRecord _channel;

        /// <summary>
        /// Created or Updated records are built only when their TableName equals this value by an
        /// exact, case-sensitive string.Equals.
        /// </summary>
        protected abstract string ZalriVioSchemaTableName { get; }

        public AwsSourceEventHandlerBase(IRecordsDB recordsDB, ILocationChangesDispatcher locationDispatcher, IExtensionConnectionRecord channel, BaseWeightCalculator weightCalculator, IMonitorWeightServiceManager  monitorWeightServiceManager)
        {
            _recordsDB = recordsDB;
            _locationDispatcher = locationDispatcher;
            Channel = channel;
            _weightCalculator = weightCalculator;

            _monitorWeightServiceManager = monitorWeightServiceManager ?? throw new ArgumentNullException(nameof(monitorWeightServiceManager));
        }

        public IExtensionConnectionRecord Channel
        {
            get { return _channel; }
            protected set { _channel = value; }
        }

        /// <summary>
        /// Expects channelInfo.Record to be a paAwsConnection: the 'as' cast gives null otherwise,
        /// and the next call then fails.
        /// </summary>
        public void OnChannelDisconnected(ChannelInfo channelInfo, DBTransaction transaction)
        {
            var connRecord = channelInfo.Record as paAwsConnection;
            connRecord.ResetPerformanceData();

            // A fresh record keyed by entity name and ID, so what reaches transaction.Update
            // carries only the reset counters and the two properties set below.
            var record = new ZalriVioRecordData(connRecord.EntityName, connRecord.ID);
            ResetPerformanceCounters(record);

            record.AddOrUpdateProperty("IsConnected", false);
            // SourceName is written again from state.CurrentAlternative.DisplayName when the next
            // snapshot is handled.
            record.AddOrUpdateProperty("SourceName", string.Empty);

            transaction.Update(record);
        }

        /// <summary>
        /// Walks every schema field of the record's table, resetting only counters that are neither
        /// DBIgnore nor InternalProperty.
        /// </summary>
        private void ResetPerformanceCounters(ZalriVioRecordData record)
        {
            foreach (var field in ZalriVioSchemaFactory.Schema.GetFields(record.TableName))
            {
                if (field.IsCounter && !field.DBIgnore && !field.InternalProperty)
                {
                    switch (field.Name)
                    {
                        // This counter is set to PerfData.NA, while every other qualifying counter
                        // gets PerfData.Reset.
                        case "AwsFolderDaysToNextRi": record.AddOrUpdateProperty(field.Name, PerfData.NA); ; break;
                        default: record.AddOrUpdateProperty(field.Name, PerfData.Reset); break;
                    }
                }
            }
        }

        /// <summary>
        /// Only registers callbacks through the fluent chain; none of the handlers run during this
        /// call.
        /// </summary>
        public void SetupSource(ExtensionSourceChannelState state, ExtensionInformationSource source)
        {
            var connection = source.Connection;

            source
                .OnDeploy(x => state.SetStatus(ExtensionConnectionState.InstallingExtension))
                .OnSettingsChangedRequest(async connectionId => await OnSettingsChangedRequest(source, connectionId))
                .OnSnapshot(o =>
                {
                    // For a data-collector agent, the version is validated before any database
                    // work, and the final status comes from the agent version rather than plain
                    // Connected.
                    bool isAgentAsDataCollector = IsAgentAsDataCollector(connection.AgentInfo);
                    if (isAgentAsDataCollector)
                    {
                        ValidateAgentVersion(connection.AgentVersion, (ExtensionTypes)state.InformationSource.Settings.ExtensionType);
                    }

                    var transaction = _recordsDB.CreateTransaction(DBTransactionType.Connectivity);

                    // Read before OnSuccessfullConnection runs, so the choice between a full
                    // create and a diff reflects the channel as it was when the snapshot arrived.
                    var hasConnectionId = HasConnectionId(state);
                    state.OnSuccessfullConnection(transaction, connection.Id);
                    _weightCalculator.UpdateRecordWeight(state.ExtensionConnection, o);

                    UpdateConnectionRecordSnapshot(state, o, transaction, hasConnectionId);

                    // The status is set only after the commit, so a failure during handling or
                    // commit leaves the previous status in place.
                    transaction.Commit();
                    if (isAgentAsDataCollector)
                    {
                        ExtensionConnectionState connectionState = GetConnectionStateAccordingToAgentVersion(connection.AgentVersion, (ExtensionTypes)state.InformationSource.Settings.ExtensionType);
                        state.SetStatus(connectionState);
                    }
                    else
                    {
                        state.SetStatus(ExtensionConnectionState.Connected);
                    }
                })
                .OnEvents(o =>
                {
                    // Live events use a SourceUpdates transaction, while snapshots use a
                    // Connectivity one.
                    var transaction = _recordsDB.CreateTransaction(DBTransactionType.SourceUpdates);

                    HandleExtensionsEvents(state, o, transaction);
                    transaction.Commit();
                })
                .OnError(state.HandleConnectionError)
                .OnClose(() =>
                {
                    // if the connection is broken we need to mark the controller as disconnected
                    _monitorWeightServiceManager.UpdateAgentExtensionDisconnect(state.ExtensionConnection);
                });
        }

        /// <summary>
        /// A non-null ChannelInfo means the channel was seen before, so cached records exist to
        /// diff against.
        /// </summary>
        private bool HasConnectionId(ExtensionSourceChannelState state) => state.ChannelInfo != null;

        /// <summary>
        /// On a first connection every snapshot record becomes Created. Otherwise records are
        /// matched by ID, ignoring case: with cached {a, b} and snapshot {B, c}, the result is
        /// UpdatedProperty for B, Created for c, and Removed for a.
        /// </summary>
        private void UpdateConnectionRecordSnapshot(ExtensionSourceChannelState state, ComputerSnapshot snapshot, DBTransaction transaction, bool hasConnectionId)
        {
            var informationEvents = new RecordEventCollection();
            if (!hasConnectionId)
            {
                informationEvents.Events.AddMany(snapshot.ExtentionData.SelectMany(x => x.Records).Select(x => new RecordEvent(RecordEventType.Created, x)));
            }
            else
            {
                var cachedControllers = _recordsDB.GetInformationSourceRecords(Channel.oGuid).ToDictionary(x => x.ID, StringComparer.InvariantCultureIgnoreCase);
                // If two snapshot records share an ID that differs only in case, ToDictionary
                // throws.
                var newControllers = snapshot.ExtentionData.SelectMany(x => x.Records).ToDictionary(x => x.RecordId, StringComparer.InvariantCultureIgnoreCase);

                informationEvents.Events.AddMany(newControllers.Select(x => !cachedControllers.ContainsKey(x.Key) ? new RecordEvent(RecordEventType.Created, x.Value) : new RecordEvent(RecordEventType.UpdatedProperty, x.Value)));
                // Removed events carry only the entity name and ID, not the cached record's
                // properties.
                informationEvents.Events.AddMany(cachedControllers.Where(x => !newControllers.ContainsKey(x.Key)).Select(x => new RecordEvent(RecordEventType.Removed, new ZalriVioRecordData(x.Value.EntityName, x.Value.ID))));
            }

            HandleExtensionsEvents(state, informationEvents, transaction, true);
        }

        /// <summary>
        /// This is the shared path for snapshot and live events; fromSnapshot is true only when
        /// called from UpdateConnectionRecordSnapshot.
        /// </summary>
        protected virtual void HandleExtensionsEvents(ExtensionSourceChannelState state, RecordEventCollection informationEvents, DBTransaction transaction, bool fromSnapshot = false)
        {
            var awsChannel = Channel as paAwsConnection;

            if (fromSnapshot)
            {
                // we need to update the folder connection record. it is created from snapshot
                // we need to do it only once.
                var folderRecord = new ZalriVioRecordData(awsChannel.EntityName, awsChannel.ID);

                if (folderRecord != null)
                {
                    folderRecord.AddOrUpdateProperty("FolderAwsRegion", awsChannel.AwsConfiguration.RegionDisplayName);
                    folderRecord.AddOrUpdateProperty("SourceName", state.CurrentAlternative.DisplayName);


                    // Takes the first event of any type whose table is "AwsFolder", compared
                    // case-insensitively.
                    var folderRecordData = informationEvents.Events.Where(x => string.Compare(x.Data.TableName, "AwsFolder", true) == 0).FirstOrDefault();

                    if (folderRecordData != null)
                    {
                        if (folderRecordData.Data != null)
                        {
                            UpdateConnectionRecordWithDataProperties(folderRecord, folderRecordData.Data);
                        }
                    }

                    // The update is written even when no AwsFolder event exists; then only region
                    // and SourceName change, and IsConnected is not set.
                    transaction.Update(folderRecord);
                }
            }


            // Groups the data by event type, orders the groups with
            // TableOrderComparer.GetEventTypeOrder, and sorts each group's records with a comparer
            // built for that event type.
            var records = informationEvents.Events
                .GroupBy(x => x.EventType, x => x.Data)
                .OrderBy(x => TableOrderComparer.GetEventTypeOrder(x.Key))
                .ToDictionary(x => x.Key, x => x.OrderBy(z => z, new XenDesktopEventMapping(x.Key)));

            var recordLocationTable = new HashSet<paRecord>();

            foreach (var kv in records)
            {
                // Updated and Created share the creation path; any event type not listed here is
                // ignored.
                switch (kv.Key)
                {
                    case RecordEventType.Updated:
                    case RecordEventType.Created:
                        {
                            CreateOrUpdateRecordsAndTheirContainers(transaction, state, kv.Value);
                            break;
                        }
                    case RecordEventType.UpdatedProperty:
                        {
                            var records1 = new ZalriVioRecordQueue();
                            records1.EnqueueAll(kv.Value);

                            while (records1.Count > 0)
                            {
                                var recordData = records1.Dequeue();

                                // AwsFolder data (exact name match) is not written as its own
                                // record. Its properties are copied onto the connection record,
                                // and that record is written in its place.
                                if (recordData.TableName == "AwsFolder")
                                {
                                    var folderConnectionRecord = new ZalriVioRecordData(awsChannel.EntityName, awsChannel.ID);
                                    UpdateConnectionRecordWithDataProperties(folderConnectionRecord, recordData);

                                    recordData = folderConnectionRecord;
                                }

                                transaction.Update(recordData);
                            }

                            break;
                        }
                    case RecordEventType.Removed:
                        {
                            // Removal is left to the channel state, which is told whether the
                            // removals came from a snapshot diff.
                            state.ProcessRecordRemovals(transaction, kv.Value, fromSnapshot);
                            break;
                        }
                }
            }

            // update helper table
            if (_locationDispatcher != null)
                _locationDispatcher.RecordsLocationChanged(recordLocationTable);
        }

        // helper method
        private static void CopyRemotePropertyValueToLocal(string propertyName, ZalriVioRecordData localRecord, ZalriVioRecordData remoteRecord)
        {
            // Properties missing from the remote record leave the local value untouched, so
            // partial updates keep earlier values.
            if (remoteRecord.HasProperty(propertyName))
            {
                localRecord.AddOrUpdateProperty(propertyName, remoteRecord.GetPropertyValueOrDefault(propertyName));
            }
        }

        private void UpdateConnectionRecordWithDataProperties(ZalriVioRecordData connectionRecord, ZalriVioRecordData folderRecord)
        {
            // Applying folder data always marks the connection as connected, which undoes the
            // false set in OnChannelDisconnected.
            connectionRecord.AddOrUpdateProperty("IsConnected", true);

            CopyRemotePropertyValueToLocal("AwsFolderEc2Cost", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderAttachedStorage", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderDetachedStorage", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderAttachedSnapshots", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderDetachedSnapshots", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderAttachedIps", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderDetachedIps", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderTotalCost", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderUpfrontCost", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderUnUtilizedCost", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderNumOfUnUtilized", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderDaysToNextRi", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderDaysToNextRiDate", connectionRecord, folderRecord);
            CopyRemotePropertyValueToLocal("AwsFolderMontlyCost", connectionRecord, folderRecord);
        }

        private void CreateOrUpdateRecordsAndTheirContainers(DBTransaction transaction, ExtensionSourceChannelState state,
            IEnumerable<ZalriVioRecordData> data, bool createContainer = true)
        {
            var awsConnection = state.ExtensionConnection as paAwsConnection;

            foreach (var record in data)
            {
                var tableName = record.TableName as string;

                // Records from any other table are skipped without error.
                if (string.Equals(tableName, ZalriVioSchemaTableName))
                {
                    var awsRecord = CreateRecord(awsConnection, record);
                    
                    // Each record is appended to the channel state and then added to the
                    // transaction, with createContainer true for the only caller.
                    state.AppendRecord(awsRecord);

                    transaction.AddRecord(awsRecord, createContainer);
                }
            }
        }

        /// <summary>
        /// Subclasses build the concrete record for data from their table.
        /// </summary>
        protected abstract paRecord CreateRecord(paAwsConnection connection, ZalriVioRecordData data);

        /// <summary>
        /// By default this does nothing and returns a completed task; subclasses override it to
        /// react to settings-change requests.
        /// </summary>
        protected virtual Task OnSettingsChangedRequest(ExtensionInformationSource source, VMConnectionSettings connectionId) => Task.CompletedTask;
    }
}
