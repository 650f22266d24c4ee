/*
 * Keeps an in-memory index of Linux computer records, grouped by the extension GUID of the LDC
 * connection each belongs to. Init rebuilds the index from a full record set and fills each
 * connection tree item's LinuxComputers list. UpdateLinuxComputers then applies repository changes
 * in a fixed order (removals, creations, extension moves) and returns the GUIDs of every
 * connection it touched, possibly repeated. UpdateLDC and RemoveLDC add or drop a whole connection
 * entry. Those three methods take _syncRoot, while Init and the lookup methods do not.
 */
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    /// <summary>
    /// This class is used to manage Linux records pertaining to LDC devices.
    /// </summary>
    public class LinuxRecordsHandler : ILinuxRecordsHandler
    {
        /// <summary>
        /// Outer key is the connection's extension GUID; inner key is the Linux record's
        /// ObjectGuid.
        /// </summary>
        private Dictionary<string, Dictionary<string, paLinuxComputerRecord>> _ldcLinuxConnections;
        private readonly object _syncRoot = new object();

        public LinuxRecordsHandler()
        {
            LDCLinuxConnections = new Dictionary<string, Dictionary<string, paLinuxComputerRecord>>();
        }

        /// <summary>
        /// A special handler for LDC linux computer records.
        /// </summary>
        public Dictionary<string, Dictionary<string, paLinuxComputerRecord>> LDCLinuxConnections
        {
            get => _ldcLinuxConnections;
            private set => _ldcLinuxConnections = value;
        }

        /// <summary>
        /// Initializes the LDC linux records handler.
        /// </summary>
        public void Init(KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem> linuxDCConnections, Dictionary<string, paRecord> records)
        {
            // If we already have connections, destroy them
            if (this.LDCLinuxConnections != null)
            {
                // The inner dictionaries are emptied before the outer one is cleared. Any caller
                // still holding an inner dictionary obtained through LDCLinuxConnections therefore
                // sees it become empty too.
                if (this.LDCLinuxConnections.Any())
                {
                    foreach (var entry in this.LDCLinuxConnections)
                    {
                        if (entry.Value != null)
                        {
                            if (entry.Value.Any())
                            {
                                entry.Value.Clear();
                            }
                        }
                    }
                    this.LDCLinuxConnections.Clear();
                }
            }

            // Initialize the LDC Linux records dictionary
            foreach (var record in records)
            {
                if (record.Value is paLinuxComputerRecord linuxComputerRecord)
                {
                    // The as-cast yields null when the configuration is not a cuComputerTreeItem,
                    // and reading ExtensionGuid on it then throws NullReferenceException.
                    var ldcGuid = (linuxComputerRecord.TreeItemConfiguration as cuComputerTreeItem).ExtensionGuid;
                    if (!LDCLinuxConnections.ContainsKey(ldcGuid))
                    {
                        LDCLinuxConnections[ldcGuid] = new Dictionary<string, paLinuxComputerRecord>();
                    }
                    // Dictionary.Add throws ArgumentException if the same ObjectGuid appears twice
                    // under one extension GUID.
                    LDCLinuxConnections[ldcGuid].Add(linuxComputerRecord.ObjectGuid, linuxComputerRecord);
                }
            }

            // Initialize the LDC tree on cuLinuxDCConnectionTreeItem 
            foreach (var record in linuxDCConnections)
            {
                // Every configured connection gets an entry even when it has no computers.
                // GetLDCLinuxComputers below therefore never returns null here, and LinuxComputers
                // becomes an empty list rather than null.
                if (!LDCLinuxConnections.ContainsKey(record.Key))
                {
                    LDCLinuxConnections[record.Key] = new Dictionary<string, paLinuxComputerRecord>();
                }
                record.Value.LinuxComputers = GetLDCLinuxComputers(record.Key)
                    .Select(c => new LinuxComputerGuid(c.ObjectGuid)).ToList();
            }
        }

        /// <summary>
        /// The updated linux computers records on a repository change.
        /// LDC will be located according its extensionGuid.
        /// </summary>
        public List<string> UpdateLinuxComputers(ReposirotyTreeChanges changes, IEnumerable<ExtensionGuidChangeEventArgs> updates)
        {
            var ldcListUpdatedList = new List<string>();
            lock (_syncRoot)
            {
                // A null change set returns before updates are read, so any extension moves passed
                // with it are dropped as well.
                if (changes == null)
                {
                    return new List<string>();
                }

                // Removals run before creations, so a record removed and re-created in one change
                // set is deleted first and can be added back without Add throwing on a duplicate
                // key.
                ProcessRecordsRemoved(changes, ldcListUpdatedList);

                ProcessRecordsCreated(changes, ldcListUpdatedList);

                ProcessUpdates(updates, ldcListUpdatedList);

                return ldcListUpdatedList;
            }
        }

        private void ProcessUpdates(IEnumerable<ExtensionGuidChangeEventArgs> updates, List<string> ldcListUpdatedList)
        {
            foreach (var ldc in updates)
            {
                // A move is applied only when the record is currently indexed under its old GUID;
                // otherwise the update is silently ignored.
                if (LDCLinuxConnections.TryGetValue(ldc.OldExtensionGuid, out var connections) &&
                    connections.TryGetValue(ldc.ObjectGuid, out var record))
                {
                    connections.Remove(ldc.ObjectGuid);
                    // The indexer throws KeyNotFoundException unless the new GUID already has an
                    // entry, created by Init, UpdateLDC or an earlier creation. Both the old and
                    // the new GUID are reported as changed.
                    LDCLinuxConnections[ldc.NewExtensionGuid].Add(ldc.ObjectGuid, record);
                    ldcListUpdatedList.Add(ldc.OldExtensionGuid);
                    ldcListUpdatedList.Add(ldc.NewExtensionGuid);
                }
            }
        }

        private void ProcessRecordsCreated(ReposirotyTreeChanges changes, List<string> ldcListUpdatedList)
        {
            foreach (var rec in changes.CreatedRecords)
            {
                string ldcGuid = GetExtensionGuid(rec, out paLinuxComputerRecord computer);
                // GetExtensionGuid returns null for records that are not Linux computers, so those
                // records are skipped.
                if (!string.IsNullOrEmpty(ldcGuid))
                {
                    if (!LDCLinuxConnections.ContainsKey(ldcGuid))
                        LDCLinuxConnections[ldcGuid] = new Dictionary<string, paLinuxComputerRecord>();
                    LDCLinuxConnections[ldcGuid].Add(computer.ObjectGuid, computer);
                    ldcListUpdatedList.Add(ldcGuid);
                }
            }
        }

        private void ProcessRecordsRemoved(ReposirotyTreeChanges changes, List<string> ldcListUpdatedList)
        {
            foreach (var rec in changes.RemovedRecords)
            {
                string ldcGuid = GetExtensionGuid(rec, out paLinuxComputerRecord computer);
                // The GUID is reported as updated even when the record was not in the index.
                if (!string.IsNullOrEmpty(ldcGuid))
                {
                    if (LDCLinuxConnections.ContainsKey(ldcGuid))
                    {
                        if (LDCLinuxConnections[ldcGuid].ContainsKey(computer.ObjectGuid))
                        {
                            bool success = LDCLinuxConnections[ldcGuid].Remove(computer.ObjectGuid);
                        }
                    }
                    ldcListUpdatedList.Add(ldcGuid);
                }
            }
        }

        /// <summary>
        /// Updates the local LDC dictionary.
        /// </summary>
        public void UpdateLDC(string ldcGuid)
        {
            lock (_syncRoot)
            {
                // Initialize the LDC in the dictionary
                if (!LDCLinuxConnections.ContainsKey(ldcGuid))
                {
                    // An existing entry is left as it is, so calling this again does not drop that
                    // connection's computers.
                    LDCLinuxConnections.Add(ldcGuid, new Dictionary<string, paLinuxComputerRecord>());
                }
            }
        }

        /// <summary>
        /// Removes local LDC from the dictionray.
        /// </summary>
        public void RemoveLDC(string ldcGuid)
        {
            lock (_syncRoot)
            {
                //Remove LDC if exists
                if (LDCLinuxConnections.ContainsKey(ldcGuid))
                {
                    // Removing the entry discards every Linux record indexed under that
                    // connection.
                    LDCLinuxConnections.Remove(ldcGuid);
                }
            }
        }

        public paLinuxComputerRecord GetLinuxConnection(string ldcGuid, string linuxRecordGuid)
        {
            paLinuxComputerRecord record = null;
            // Returns null both when the connection is unknown and when the record is not found
            // under it.
            if (!LDCLinuxConnections.ContainsKey(ldcGuid))
            {
                return record;
            }
            LDCLinuxConnections[ldcGuid].TryGetValue(linuxRecordGuid, out record);
            return record;
        }

        public List<paLinuxComputerRecord> GetLDCLinuxComputers(string ldcGuid)
        {
            if (!LDCLinuxConnections.TryGetValue(ldcGuid, out var computers))
            {
                // Null means the GUID is not registered, while an empty list means it is
                // registered with no computers. Callers such as Init rely on this difference.
                return null;
            }
            return computers.Values.ToList();
        }

        private string GetExtensionGuid(paRepositoryRecord record, out paLinuxComputerRecord computer)
        {
            computer = record as paLinuxComputerRecord;
            if (computer == null)
            {
                return null;
            }
            // Shares the cast behaviour described in Init: a non-cuComputerTreeItem configuration
            // throws here.
            return (computer.TreeItemConfiguration as cuComputerTreeItem).ExtensionGuid;
        }
    }
}
