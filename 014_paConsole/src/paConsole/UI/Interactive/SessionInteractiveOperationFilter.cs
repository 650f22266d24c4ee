/*
 * Tracks selected sessions in three lists (plain sessions, Horizon XD sessions and other XD
 * sessions) plus a running total, and uses them to decide whether three operation ids are matched.
 * For each id the security policy is checked first. When the policy allows the action, the XD
 * sessions linked to plain sessions in the records database are gathered together with the
 * directly selected Horizon sessions. That set is then tested against a predicate chosen for the
 * operation. The version check resolves each tracked session to a machine, either directly or
 * through its connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace paConsole.UI.Interactive
{
    public class SessionInteractiveOperationFilter : InteractiveOperationFilter
    {
        private readonly List<paSessionRecord> _normalSessionRecords;
        private readonly List<paXDSessionRecord> _xenDesktopSessionRecords;
        private readonly List<paXDSessionRecord> _horizonDesktopSessionRecords;
        /// <summary>
        /// Counts every record accepted by OnRecordAdded, including non-Horizon XD sessions. It can
        /// therefore exceed the number of Horizon XD records gathered later.
        /// </summary>
        private int _sessionsCount;
        private readonly IRecordsDB _recordsDb;

        public SessionInteractiveOperationFilter(paConsoleEngine engine)
        {
            this._normalSessionRecords = new List<paSessionRecord>();
            this._xenDesktopSessionRecords = new List<paXDSessionRecord>();
            this._horizonDesktopSessionRecords = new List<paXDSessionRecord>();
            this._recordsDb = engine.GetProvider<CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB>();
        }

        public override bool FilterOperation(InteractiveOperation operation)
        {
            try
            {
                var operationGuid = Convert.ToString(operation.oOperationId);

                // The switch matches the id text exactly, including case. Any other id returns
                // false, and so does any exception thrown while checking.
                switch (operationGuid)
                {
                    case "FCD8A597-8B31-408B-A88F-21792ECDE503":
                        return FilterXDDisconnectOperation();

                    case "99C9F20A-5E21-48CA-99A0-398A23819255":
                        return FilterXDLogOffOperation();

                    case "328CCC31-A1F9-43B0-89BF-5B7849D4085A":
                        return FilterVMwareForceLogOffOperation();
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the policy forbids a Horizon disconnect. Otherwise the pool check
        /// returns false only if every gathered session is still connected.
        /// </summary>
        private bool FilterXDDisconnectOperation()
        {
            if (!SecurityPolicyFactory.Instance.IsAllowHorizonDisconnectSession())
            {
                return true;
            }

            return FilterPoolLevelOperationForHorizonSessions(session => !session.IsDisconnected);
        }

        /// <summary>
        /// Log off and forced log off differ only in the policy flag they consult. Both give false
        /// only when every gathered session has a defined desktop source.
        /// </summary>
        private bool FilterXDLogOffOperation()
        {
            if (!SecurityPolicyFactory.Instance.IsAllowHorizonLogOffSession())
            {
                return true;
            }

            return FilterPoolLevelOperationForHorizonSessions(session => session.IsDesktopSourceDefined);
        }

        private bool FilterVMwareForceLogOffOperation()
        {
            if (!SecurityPolicyFactory.Instance.IsAllowHorizonLogOffSessionForcibly())
            {
                return true;
            }

            return FilterPoolLevelOperationForHorizonSessions(session => session.IsDesktopSourceDefined);
        }

        /// <summary>
        /// Returns true when some tracked session has no gathered Horizon XD record, for example
        /// three plain sessions of which only two link to Horizon XD sessions (3 &gt; 2). Otherwise
        /// it returns false only when the list is non-empty and every record satisfies the
        /// predicate. An empty selection compares 0 with 0 and so returns true.
        /// </summary>
        private bool FilterPoolLevelOperationForHorizonSessions(Func<paXDSessionRecord, bool> predicate)
        {
            var xdSessionRecords = GetXDSessionRecords();

            if (_sessionsCount > xdSessionRecords.Count)
            {
                return true;
            }

            return !(xdSessionRecords.Count(predicate) == xdSessionRecords.Count &&
                     xdSessionRecords.Count > 0);
        }

        private List<paXDSessionRecord> GetXDSessionRecords()
        {
            // Keeps only associated XD records whose connection is Horizon, then appends the
            // directly selected Horizon sessions without removing duplicates.
            var horizonSessions = GetRecords<paXDSessionRecord>("XD_Sessions")
                .Where(s => s.Connection.IsHorizon).ToList();

            horizonSessions.AddRange(_horizonDesktopSessionRecords);

            return horizonSessions;
        }

        /// <summary>
        /// For each plain session, takes only the first association with the given entity name,
        /// reloads the full record by its entity name and GUID, and casts it. A record of another
        /// type throws, and FilterOperation turns that into false.
        /// </summary>
        private List<TRecord> GetRecords<TRecord>(string entityName) where TRecord : paRecord
        {
            var records = new List<TRecord>();

            foreach (var sessionRecord in _normalSessionRecords)
            {
                var record = _recordsDb.AssociationManager.FindAssoicatedRecords(sessionRecord, entityName).FirstOrDefault();
                if (record != null)
                {
                    var entityRecord = _recordsDb.GetRecord(record.RecordId.EntityName, record.RecordId.RecordGuid.ToString());
                    if (entityRecord != null)
                    {
                        records.Add((TRecord)entityRecord);
                    }
                }
            }

            return records;
        }

        /// <summary>
        /// Plain sessions are checked through their machine, and XD sessions of both kinds through
        /// the machine behind their connection. The first agent that is too old fails the check.
        /// </summary>
        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            foreach (var record in this._normalSessionRecords)
            {
                if (!CheckMinSupportedClientAgentVersion(minVersion, record.oMachine))
                {
                    return false;
                }
            }

            foreach (var record in this._xenDesktopSessionRecords)
            {
                if (!CheckMinSupportedClientAgentVersion(minVersion, (paRecord)record.Connection))
                {
                    return false;
                }
            }

            foreach (var record in this._horizonDesktopSessionRecords)
            {
                if (!CheckMinSupportedClientAgentVersion(minVersion, (paRecord)record.Connection))
                {
                    return false;
                }
            }

            return true;
        }

        public override void OnRecordAdded(paRecord record)
        {
            // A Session record is kept only if it is a paSessionRecord, and an XDSession only if
            // its connection is non-null. Records that fail these tests are neither stored nor
            // counted.
            if (record.EntityType == eEntityType.Session)
            {
                if (record is paSessionRecord sessionRecord)
                {
                    this._normalSessionRecords.Add(sessionRecord);
                    this._sessionsCount++;
                }
            }
            else if (record.EntityType == eEntityType.XDSession)
            {
                if (record is paXDSessionRecord session && session.Connection != null)
                {
                    if (session.Connection.IsHorizon)
                    {
                        this._horizonDesktopSessionRecords.Add(session);
                    }
                    else
                    {
                        this._xenDesktopSessionRecords.Add(session);
                    }

                    this._sessionsCount++;
                }
            }
        }

        public override void OnRecordRemoved(paRecord record)
        {
            if (record.EntityType == eEntityType.Session)
            {
                if (record is paSessionRecord sessionRecord)
                {
                    this._normalSessionRecords.Remove(sessionRecord);
                    // The count drops whenever the type test passes, even if List.Remove found
                    // nothing. Removals must therefore match earlier additions for the count to
                    // equal the tracked records.
                    this._sessionsCount--;
                }
            }
            else if (record.EntityType == eEntityType.XDSession)
            {
                if (record is paXDSessionRecord session && session.Connection != null)
                {
                    if (session.Connection.IsHorizon)
                    {
                        this._horizonDesktopSessionRecords.Remove(session);
                    }
                    else
                    {
                        this._xenDesktopSessionRecords.Remove(session);
                    }

                    this._sessionsCount--;
                }
            }
        }

        public override void OnSelectionCleared()
        {
            this._sessionsCount = 0;
            this._normalSessionRecords.Clear();
            this._xenDesktopSessionRecords.Clear();
            this._horizonDesktopSessionRecords.Clear();
        }

        public override void RecalcSelection(IEnumerable<paRecord> selection)
        {
            OnSelectionCleared(); // clear all

            // Materializes the sequence once so that Any and the loop do not enumerate it twice.
            var selectionArray = selection as paRecord[] ?? selection.ToArray();

            if (!selectionArray.Any())
                return;

            foreach (var record in selectionArray)
            {
                OnRecordAdded(record);
            }
        }
    }
}
