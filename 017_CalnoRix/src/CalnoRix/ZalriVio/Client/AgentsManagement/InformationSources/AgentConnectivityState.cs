/*
 * Tracks one agent machine's connection state: the records reported as connected, grouped by
 * table, and lookups from session ID and process ID to their records. It also holds the machine's
 * state, connection type, last agent operation and last error. AppendNewRecord and RemoveRecord
 * keep the per-table ID sets and both lookup maps in step. They change the monitor weight count
 * only when an ID is actually added to or removed from its set. State updates are written to the
 * machine record and CurrentState, and to a records DB when one is passed. Errors are stored on
 * the machine record and sent to the agents state repository.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using FolderTreeSync;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public class AgentConnectivityState : IConnectionState
    {
        private readonly IMonitorWeightServiceManager monitorWeightService;
        private readonly IAgentsStateRepository agentsStateRepository;
        private AgentOperations lastAgentOperation;
        private readonly paMachineRecord computer;
        private readonly ConnectionType connectionType;
        private InformationSourceTask informationSourceTask;
        private eClientState currentState;
        private Exception connectionException;
        /// <summary>
        /// Maps a table (the record's EntityName) to the IDs connected under it. Both tables and
        /// IDs compare case-insensitively, so "AB" and "ab" are one record and give one weight
        /// increment.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> ConnectedRecordIds = new Dictionary<string, HashSet<string>>(StringComparer.InvariantCultureIgnoreCase);
        private readonly Dictionary<int, paSessionRecord> connectedSessions = new Dictionary<int, paSessionRecord>();
        /// <summary>
        /// Maps a session record ID back to its session ID, because RemoveRecord only receives a
        /// record ID and needs it to find the connectedSessions entry.
        /// </summary>
        private readonly Dictionary<string, int> sessionIdBySessionRecordId = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
        private readonly Dictionary<int, paProcessRecord> connectedProcesses = new Dictionary<int, paProcessRecord>();
        /// <summary>
        /// Maps a process record ID back to its PID, for the same reason as the session map.
        /// </summary>
        private readonly Dictionary<string, int> pidByProcessRecordId = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// monitorWeightService may be null, since every use goes through ?.; a null
        /// agentsStateRepository throws here.
        /// </summary>
        public AgentConnectivityState(paMachineRecord computer, InformationSourceTask task, ConnectionType connectionType, IMonitorWeightServiceManager monitorWeightService, IAgentsStateRepository agentsStateRepository)
        {
            this.computer = computer;
            this.InformationSourceTask = task;
            this.connectionType = connectionType;
            this.monitorWeightService = monitorWeightService;
            this.agentsStateRepository = agentsStateRepository ?? throw new ArgumentNullException(nameof(agentsStateRepository));
        }

        public AgentOperations LastAgentOperation
        {
            get
            {
                return this.lastAgentOperation;
            }
            set
            {
                this.lastAgentOperation = value;
            }
        }

        public paMachineRecord Computer => this.computer;

        public ConnectionType ConnectionType => this.connectionType;

        /// <summary>
        /// Flattens the table map into (table, recordId) pairs, built lazily from the live sets
        /// each time it is enumerated.
        /// </summary>
        public IEnumerable<Tuple<string, string>> ConnectedRecords =>
            ConnectedRecordIds.SelectMany(kvp => kvp.Value.Select(s => new Tuple<string, string>(kvp.Key, s)));

        public void AppendNewRecord(paRecord record)
        {
            var table = record.EntityName;
            if (!ConnectedRecordIds.TryGetValue(table, out HashSet<string> tableRecords))
            {
                tableRecords = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                ConnectedRecordIds[table] = tableRecords;
            }

            // HashSet.Add returns false for an ID already present, so appending the same record
            // twice increments the weight only once.
            if (tableRecords.Add(record.ID))
            {
                this.monitorWeightService?.Increment(this.Computer.ObjectGuid, table);
            }

            // The session and process maps are overwritten on every append. A later record with
            // the same session ID or PID therefore replaces the earlier one in the lookup.
            if (record is paSessionRecord sessionRecord)
            {
                int sessionId = sessionRecord.oData.iSessionID;
                this.sessionIdBySessionRecordId[sessionRecord.ID] = sessionId;
                this.connectedSessions[sessionId] = sessionRecord;
            }

            // A process record with no PID is still counted in its table set but cannot be found
            // through GetProcessRecord.
            if (record is paProcessRecord proccessRecord && proccessRecord.iPID != null)
            {
                this.pidByProcessRecordId[proccessRecord.ID] = proccessRecord.iPID.Value;
                this.connectedProcesses[proccessRecord.iPID.Value] = proccessRecord;
            }
        }

        public void RemoveRecord(string table, string recordId)
        {
            // An unknown table returns here, so the session and process maps are left untouched
            // even if they hold recordId.
            if (!ConnectedRecordIds.TryGetValue(table, out HashSet<string> tableRecords))
            {
                return;
            }

            if (tableRecords.Remove(recordId))
            {
                this.monitorWeightService?.Decrement(this.Computer.ObjectGuid, table);
            }

            // The lookup maps are searched by record ID only, whatever table was passed.
            if (sessionIdBySessionRecordId.TryGetValue(recordId, out int sessionId))
            {
                sessionIdBySessionRecordId.Remove(recordId);
                connectedSessions.Remove(sessionId);
            }

            if (pidByProcessRecordId.TryGetValue(recordId, out int pid))
            {
                pidByProcessRecordId.Remove(recordId);
                connectedProcesses.Remove(pid);
            }
        }

        public paSessionRecord GetSessionRecord(int sessionId)
        {
            this.connectedSessions.TryGetValue(sessionId, out paSessionRecord record);
            return record;
        }

        /// <summary>
        /// Returns null for an unknown PID, as GetSessionRecord does.
        /// </summary>
        public paProcessRecord GetProcessRecord(int pid)
        {
            if (!this.connectedProcesses.TryGetValue(pid, out paProcessRecord record))
            {
                return null;
            }

            return record;
        }

        /// <summary>
        /// Sets Disconnected with ConnectionType.None and writes nothing to a records DB.
        /// </summary>
        internal void MarkDisconnected() => UpdateComputerState(Computer, eClientState.Disconnected, ConnectionType.None);

        public InformationSourceTask InformationSourceTask
        {
            get => this.informationSourceTask;
            private set => this.informationSourceTask = value;
        }

        public eClientState CurrentState
        {
            get => this.currentState;
            private set => this.currentState = value;
        }

        /// <summary>
        /// Changes the given computer record, which can differ from Computer, but always sets this
        /// instance's CurrentState. With a records DB, Status and ConnectionType are written under
        /// the record's GUID.
        /// </summary>
        public void UpdateComputerState(paMachineRecord computer, eClientState state, ConnectionType connectionType, IRecordsDB recordsDB = null)
        {
            computer.eState = state;
            computer.ConnectionType = connectionType;
            this.CurrentState = state;
            
            if (recordsDB != null)
            {
                var computerData = new ZalriVioRecordData(computer.EntityName, computer.recordGuid.ToString());
                computerData.AddOrUpdateProperty("Status", computer.StatusString());
                computerData.AddOrUpdateProperty("ConnectionType", connectionType.ToRecordsDBValue());

                recordsDB.UpdateRecord(computerData);
            }
        }

        /// <summary>
        /// Returns true only for a ConnectionDisruptedException raised after one of the listed
        /// operations with code 503 or 517. Example: Upgrade then code 503 gives true; the same
        /// code after any other operation gives false.
        /// </summary>
        public bool IsUserInitiated(Exception faultException)
        {
            if (faultException is ConnectionDisruptedException simpleFaultException)
            {
                switch (LastAgentOperation)
                {
                    case AgentOperations.Restart:
                    case AgentOperations.Upgrade:
                    case AgentOperations.Remove:
                    case AgentOperations.Repair:
                    case AgentOperations.InstallAsMasterImage:
                    {
                        var errorCode = simpleFaultException.ErrorCode;
                        return errorCode == 503 || errorCode == 517;
                    }

                    default:
                        return false;
                }
            }

            return false;
        }

        public void UpdateState(eClientState state, ConnectionType? connectionType, IRecordsDB recordsDB = null)
        {
            // A null connectionType keeps the machine's current connection type.
            UpdateComputerState(Computer, state, connectionType ?? Computer.ConnectionType, recordsDB);
        }

        public void SetLastError(string error)
        {
            Computer.sLastError = error;
            SaveAgentError(error, null);
        }

        /// <summary>
        /// Unlike the string overload, this one also records the stack trace.
        /// </summary>
        public void SetLastError(Exception e)
        {
            Computer.sLastError = e.Message;
            SaveAgentError(e.Message, e.StackTrace);
        }

        /// <summary>
        /// Errors are filed under the machine FQDN and the connection type fixed at construction,
        /// not the machine's current ConnectionType.
        /// </summary>
        private void SaveAgentError(string errorMessage, string stackTrace)
        {
            IReadOnlyDictionary<string, string> properties = new AgentErrorDataBuilder()
                .WithStackTrace(stackTrace)
                .Build();

            agentsStateRepository.AddAgentError(Computer.FQDN, this.ConnectionType, errorMessage, properties);
        }

        public void ApplyVersion(Version version)
        {
            Computer.Version = version;
        }

        public Exception ConnectionException
        {
            get => this.connectionException;
            set => this.connectionException = value;
        }

        public Guid oGuid => this.Computer.oGuid;

        public cuComputerTreeItem TreeItem => this.Computer.TreeItemConfiguration as cuComputerTreeItem;

        public Guid? ExtensionConnectionGuid => null;
    }
}
