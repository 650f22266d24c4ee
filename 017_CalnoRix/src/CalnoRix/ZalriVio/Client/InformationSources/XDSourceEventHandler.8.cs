/*
 * Provides the helper objects that XDSourceEventHandler uses when it processes agent data. A
 * shared, stateless cache of small methods projects, classifies and orders record events, Citrix
 * connection records and containers. A per-connection context receives snapshot, event, settings
 * and disconnect callbacks and writes each batch through its own records-database transaction. The
 * snapshot path validates a data collector's agent version, records the successful connection,
 * updates weights, builds the snapshot events, commits, and then sets the channel status. Small
 * filter and context classes each capture one value, such as a threshold date, a name, a farm id
 * or the two record maps, for use by their predicates.
 */
using ZalriVio.Common.Enums;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Stats;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class XDSourceEventHandler : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        [Serializable]
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Single shared instance whose methods read no instance state, so one object can serve
            /// as the target of every helper delegate; OrderGroupRecords takes its identity
            /// selector from here.
            /// </summary>
            internal static readonly DelegateCache Instance = new DelegateCache();

            /// <summary>
            /// The identity key selector of OrderGroupRecords, created on first use and then reused.
            /// </summary>
            internal static Func<ZalriVioRecordData, ZalriVioRecordData> CopyRecordData;

            internal string GetRecordId(ZalriVioRecordData data)
            {
                return data.RecordId;
            }

            internal string GetRecordId(paRecord record)
            {
                return record.ID;
            }

            internal IEnumerable<ZalriVioRecordData> GetRecords(RecordTableData table)
            {
                return table.Records;
            }

            /// <summary>
            /// A snapshot record that is not diffed against stored records is reported as added.
            /// </summary>
            internal RecordEvent CreateAddedEvent(RecordTableData table, ZalriVioRecordData data)
            {
                // The table argument is ignored; the event carries only the record data, marked as
                // Add.
                return new RecordEvent(RecordEventType.Add, data);
            }

            internal IEnumerable<ZalriVioRecordData> GetTableRecords(RecordTableData table)
            {
                return table.Records;
            }

            /// <summary>
            /// Returns the record unchanged and ignores the table.
            /// </summary>
            internal ZalriVioRecordData PassThroughRecord(RecordTableData table, ZalriVioRecordData data)
            {
                return data;
            }

            internal RecordEvent CreateRecordEvent(KeyValuePair<string, paRecord> entry)
            {
                // The Remove event carries only the stored record's entity name and ID, not its
                // other values; the dictionary key itself is not read.
                return new RecordEvent(RecordEventType.Remove, new ZalriVioRecordData(entry.Value.EntityName, entry.Value.ID));
            }

            internal bool IsBrokerRecord(RecordEvent recordEvent)
            {
                // Exact, case-sensitive match, unlike IsSiteRecord: a table named "xd_brokers"
                // does not count.
                return recordEvent.Data.TableName == "XD_Brokers";
            }

            internal bool IsSiteRecord(RecordEvent recordEvent)
            {
                // Case-insensitive comparison, so "xd_site" or "XD_SITE" also match;
                // string.Compare returns 0 when both values are null as well.
                return string.Compare(recordEvent.Data.TableName, "XD_Site", true) == 0;
            }

            internal ZalriVioRecordData ToRecordData(paRepositoryRecord record)
            {
                return new ZalriVioRecordData(record.EntityName, record.ID);
            }

            internal RecordEventType GetEventType(RecordEvent recordEvent)
            {
                return recordEvent.EventType;
            }

            internal ZalriVioRecordData GetEventData(RecordEvent recordEvent)
            {
                return recordEvent.Data;
            }

            internal int GetGroupKeyOrder(IGrouping<RecordEventType, ZalriVioRecordData> group)
            {
                // Sort key for a whole group, taken from TableOrderComparer's rank for the group's
                // event type rather than from the enum value.
                return TableOrderComparer.GetEventTypeOrder(group.Key);
            }

            internal RecordEventType GetGroupKey(IGrouping<RecordEventType, ZalriVioRecordData> group)
            {
                return group.Key;
            }

            /// <summary>
            /// Sorts the records inside one event-type group, using each record as its own key and
            /// a XenDesktopEventMapping built for that event type as the comparer; ToList fixes the
            /// order before the caller uses it.
            /// </summary>
            internal List<ZalriVioRecordData> OrderGroupRecords(IGrouping<RecordEventType, ZalriVioRecordData> group)
            {
                Func<ZalriVioRecordData, ZalriVioRecordData> keySelector = CopyRecordData;
                // The identity delegate is created from Instance on the first call and stored in
                // the static field, so later calls skip creating it.
                if (keySelector == null)
                {
                    keySelector = Instance.Identity;
                    CopyRecordData = keySelector;
                }
                return group.OrderBy(keySelector, new XenDesktopEventMapping(group.Key)).ToList();
            }

            internal ZalriVioRecordData Identity(ZalriVioRecordData data)
            {
                return data;
            }

            internal MachineConnection<CitrixConnectionRecord, string> CreateMachineConnection(CitrixConnectionRecord record)
            {
                // MachineId is read from the record's property data as a string and may come back
                // null or empty; HasMachineId screens out such connections.
                return new MachineConnection<CitrixConnectionRecord, string>(record, record.GetPropertyData<string>("MachineId"));
            }

            internal bool HasMachineId(MachineConnection<CitrixConnectionRecord, string> connection)
            {
                // Treats a null MachineId and an empty one alike as having no machine.
                return !string.IsNullOrEmpty(connection.MachineId);
            }

            internal string GetMachineId(MachineConnection<CitrixConnectionRecord, string> connection)
            {
                return connection.MachineId;
            }

            internal CitrixConnectionRecord GetConnectionRecord(MachineConnection<CitrixConnectionRecord, string> connection)
            {
                return connection.ConnectionRecord;
            }

            internal string GetMachineIdKey(IGrouping<string, CitrixConnectionRecord> group)
            {
                return group.Key;
            }

            internal List<CitrixConnectionRecord> ToConnectionList(IGrouping<string, CitrixConnectionRecord> group)
            {
                return group.ToList();
            }

            internal ConnectionResult<DateTime, bool> CreateConnectionOutcome(CitrixConnectionRecord record)
            {
                // Pairs the record's CreatedDateUtc with its IsSuccessful flag so that outcomes
                // can be filtered by date and by success.
                return new ConnectionResult<DateTime, bool>(record.GetPropertyData<DateTime>("CreatedDateUtc"), record.GetPropertyData<bool>("IsSuccessful"));
            }

            internal DateTime GetConnectionDateTime(ConnectionResult<DateTime, bool> outcome)
            {
                return outcome.ConnectionDateTime;
            }

            internal bool IsConnectionSuccessful(ConnectionResult<DateTime, bool> outcome)
            {
                return outcome.IsSuccessful;
            }

            internal ConnectionResult<DateTime, bool> BuildConnectionOutcome(CitrixConnectionRecord record)
            {
                // Reads the same two properties into the same pair as CreateConnectionOutcome.
                return new ConnectionResult<DateTime, bool>(record.GetPropertyData<DateTime>("CreatedDateUtc"), record.GetPropertyData<bool>("IsSuccessful"));
            }

            internal DateTime GetOutcomeDateTime(ConnectionResult<DateTime, bool> outcome)
            {
                return outcome.ConnectionDateTime;
            }

            internal bool IsOutcomeSuccessful(ConnectionResult<DateTime, bool> outcome)
            {
                return outcome.IsSuccessful;
            }

            internal bool IsFolderTypeEight(paXDContainer container)
            {
                // Matches containers whose folder type is ApplicationGroups.
                return container.FolderType == XDFolderTypes.ApplicationGroups;
            }

            internal bool IsFolderTypeTen(paXDContainer container)
            {
                // Matches containers whose folder type is Admins.
                return container.FolderType == XDFolderTypes.Admins;
            }
        }

        /// <summary>
        /// Holds one agent connection's state so that all of its callbacks share the same channel
        /// state, owning handler, connection and information source. Each callback dereferences
        /// these fields without a null check, so all four must be set before any callback runs.
        /// </summary>
        private sealed class AgentConnectionContext
        {
            public ExtensionSourceChannelState ChannelState;
            public XDSourceEventHandler Owner;
            public AgentConnection Connection;
            public ExtensionInformationSource InformationSource;

            internal void OnInstallingExtension(DeployHypervisorEventArgs args)
            {
                // Only sets the channel status; the deployment arguments are not read.
                ChannelState.SetStatus(ExtensionConnectionState.InstallingExtension);
            }

            internal void OnSettingsChanged(VMConnectionSettings settings)
            {
                // Passes settings pushed from the server straight on to the extension connection.
                ChannelState.ExtensionConnection.HandleSettingsChangedFromServer(settings);
            }

            internal async Task ProcessSnapshotAsync(ComputerSnapshot snapshot)
            {
                try
                {
                    // Only data-collector agents have their version checked here; an exception
                    // from the check skips the transaction entirely and reaches the catch below.
                    bool isDataCollector = Owner.IsAgentAsDataCollector(Connection.AgentInfo);
                    if (isDataCollector)
                    {
                        Owner.ValidateAgentVersion(Connection.AgentVersion, (ExtensionTypes)ChannelState.InformationSource.Settings.ExtensionType);
                    }
                    // Everything up to BuildSnapshotEvents writes into this Connectivity
                    // transaction, keyed by the connection's guid.
                    DBTransaction transaction = Owner.recordsDb.CreateTransaction(ChannelState.ExtensionConnection.oGuid, DBTransactionType.Connectivity);
                    // This is evaluated before OnSuccessfullConnection runs, so the sync decision
                    // uses the channel state as it stood before this connection was recorded.
                    bool syncSnapshot = Owner.ShouldSyncSnapshot(ChannelState);
                    ChannelState.OnSuccessfullConnection(transaction, Connection.Id);
                    Owner.baseWeightCalculator.UpdateRecordWeight(ChannelState.ExtensionConnection, snapshot);
                    Owner.BuildSnapshotEvents(ChannelState, snapshot, transaction, syncSnapshot);
                    // Commit is reached only when every step above has succeeded; any throw leaves
                    // the transaction uncommitted.
                    transaction.Commit();
                    if (isDataCollector)
                    {
                        // For a data collector, the status comes from its agent version, and the
                        // source is notified only when that status is Connected. With any other
                        // status, the snapshot is still committed but OnSnapshotReceived is not
                        // awaited.
                        ExtensionConnectionState connectionState = Owner.GetConnectionStateAccordingToAgentVersion(Connection.AgentVersion, (ExtensionTypes)ChannelState.InformationSource.Settings.ExtensionType);
                        ChannelState.SetStatus(connectionState);
                        if (connectionState == ExtensionConnectionState.Connected)
                        {
                            await InformationSource.OnSnapshotReceived();
                        }
                    }
                    else
                    {
                        // Agents that are not data collectors are always marked Connected and the
                        // source is always notified.
                        ChannelState.SetStatus(ExtensionConnectionState.Connected);
                        await InformationSource.OnSnapshotReceived();
                    }
                }
                catch (Exception ex)
                {
                    // The failure is logged and reported to stats, or not reported when no
                    // controller exists. It is then rethrown so the caller of the snapshot
                    // callback sees it.
                    log.Error(string.Format("An error occured - OnSnapshotError got an Exception: {0}", ex));
                    StatsController.GetController()?.ReportEvent("OnSnapshotError", "XDSourceEventHandler", null, Tuple.Create("Exception", (object)ex));
                    throw;
                }
            }

            /// <summary>
            /// Applies an incremental event batch in a SourceUpdates transaction. Unlike the
            /// snapshot path, exceptions are logged and reported but not rethrown, so a failed
            /// batch is left uncommitted and the caller carries on.
            /// </summary>
            internal void OnEvents3(RecordEventCollection events)
            {
                try
                {
                    DBTransaction transaction = Owner.recordsDb.CreateTransaction(ChannelState.ExtensionConnection.oGuid, DBTransactionType.SourceUpdates);
                    Owner.HandleExtensionsEvents(ChannelState, events, transaction, false);
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("An error occured - OnEvents got an Exception: {0}", ex));
                    StatsController.GetController()?.ReportEvent("OnEventsError", "XDSourceEventHandler", null, Tuple.Create("Exception", (object)ex));
                }
            }

            internal void OnDisconnected()
            {
                // A disconnect only updates the agent's weight bookkeeping; the channel status is
                // not changed here.
                Owner.monitorWeightServiceManager.UpdateAgentExtensionDisconnect(ChannelState.ExtensionConnection);
            }
        }

        /// <summary>
        /// Compares stored records (PreviousRecords) with a new set (CurrentRecords) by string key;
        /// both dictionaries must be assigned before either predicate is used.
        /// </summary>
        private sealed class RecordDiffContext
        {
            public Dictionary<string, paRecord> PreviousRecords;
            public Dictionary<string, ZalriVioRecordData> CurrentRecords;

            internal RecordEvent CreateChangeEvent(KeyValuePair<string, ZalriVioRecordData> entry)
            {
                // A key that is not yet stored becomes Add, and any stored key becomes Update even
                // when its values are unchanged. For example, "A" in both maps gives Update, while
                // "B" only in the current map gives Add.
                if (!PreviousRecords.ContainsKey(entry.Key))
                {
                    return new RecordEvent(RecordEventType.Add, entry.Value);
                }
                return new RecordEvent(RecordEventType.Update, entry.Value);
            }

            internal bool IsNewRecord(KeyValuePair<string, paRecord> entry)
            {
                // True for a stored entry whose key no longer appears in the current records.
                return !CurrentRecords.ContainsKey(entry.Key);
            }
        }

        private sealed class ConnectionDateFilter
        {
            public DateTime ThresholdDate;
            public ConnectionResult<DateTime, bool> ReferenceOutcome;

            internal bool IsAfterThreshold(ConnectionResult<DateTime, bool> outcome)
            {
                // Inclusive bound: an outcome dated exactly at ThresholdDate passes.
                return outcome.ConnectionDateTime >= ThresholdDate;
            }

            internal bool IsNewerThanReference(ConnectionResult<DateTime, bool> outcome)
            {
                // With no reference outcome every outcome passes; otherwise the date must be
                // strictly later, so an outcome with the same timestamp is rejected.
                if (ReferenceOutcome != null)
                {
                    return outcome.ConnectionDateTime > ReferenceOutcome.ConnectionDateTime;
                }
                return true;
            }
        }

        private sealed class BlackHoleFilter
        {
            public DateTime ThresholdDate;

            internal bool IsOnOrAfterThreshold(ConnectionResult<DateTime, bool> outcome)
            {
                // Inclusive, as in ConnectionDateFilter: an outcome at exactly ThresholdDate is
                // kept.
                return outcome.ConnectionDateTime >= ThresholdDate;
            }
        }

        private sealed class FolderNameMatcher
        {
            public string RepositoryName;

            internal bool HasRepositoryName(paRepositoryRecord record)
            {
                // Static string.Equals is ordinal and case-sensitive, and two null names count as
                // equal.
                return string.Equals(record.sName, RepositoryName);
            }
        }

        private sealed class FarmIdFilter
        {
            public string FarmId;

            internal bool HasFarmId(paXDResourceFolder folder)
            {
                // Ordinal, case-sensitive match on the folder's farm id; a null FarmId matches
                // folders whose farm id is also null.
                return string.Equals(folder.GetFarmId(), FarmId);
            }
        }

        private sealed class AppInstanceCreatedContext
        {
            public paXDApplicationInstanceRecord InstanceRecord;

            internal DateTime? GetInstanceEndDate()
            {
                // The "as" cast gives null when the legacy value is missing or is not a DateTime.
                return InstanceRecord.GetLegacyPropertyValue("xdInstanceEndDate") as DateTime?;
            }
        }

        private sealed class AppInstanceEndDateContext
        {
            public DateTime DateValue;

            internal DateTime? ToNullableDate()
            {
                // Wraps the captured date, so the result always has a value.
                return DateValue;
            }
        }

        private sealed class AppInstanceRemovedContext
        {
            public ZalriVioRecordData RecordData;
            public paXDApplicationInstanceRecord InstanceRecord;

            internal DateTime? ResolveInstanceEndDate()
            {
                // The end date in the incoming record data takes precedence. Only when it is
                // absent or not a DateTime is the stored record's legacy value used, and that
                // value may itself be null.
                DateTime? endDate = RecordData.GetPropertyValueOrDefault("xdInstanceEndDate", null) as DateTime?;
                if (!endDate.HasValue)
                {
                    return InstanceRecord.GetLegacyPropertyValue("xdInstanceEndDate") as DateTime?;
                }
                return endDate;
            }
        }
    }
}
