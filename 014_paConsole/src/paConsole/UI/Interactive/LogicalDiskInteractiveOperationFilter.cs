/*
 * Tracks selected logical disk records and a count of the Linux ones, and uses that count to
 * decide which operation ids FilterOperation returns true for. The version check walks the
 * machines of the tracked disks. RecalcSelection rebuilds both the list and the count from
 * scratch, and it is the only place the Linux count grows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.Storage;

namespace paConsole.UI.Interactive
{
    public class LogicalDiskInteractiveOperationFilter : InteractiveOperationFilter
    {
        private readonly List<paLogicalDiskRecord> _logicalDiskRecords;
        /// <summary>
        /// Only RecalcSelection raises this and only OnSelectionCleared resets it. OnRecordAdded
        /// and OnRecordRemoved leave it unchanged.
        /// </summary>
        private int _linuxDisksCount;
        private readonly paConsoleEngine _engine;

        public LogicalDiskInteractiveOperationFilter(paConsoleEngine oEngine)
        {
            this._logicalDiskRecords = new List<paLogicalDiskRecord>();
            this._engine = oEngine;
        }

        public override bool FilterOperation(InteractiveOperation operation)
        {
            // With no Linux disk in the selection, every id returns false.
            if (this._linuxDisksCount <= 0)
            {
                return false;
            }

            var isSAML = _engine.IsOrganizationSAMLEnabled();
            var guid = Convert.ToString(operation.oOperationId);
            // These comparisons ignore case. With Linux disks selected, the first id returns true
            // only when the organization has SAML enabled, and the second id always returns false.
            // Every other id returns true.
            if (isSAML && string.Compare(guid, "a4329c14-5560-4d08-953b-1581b263f3b3", true) == 0)
                return true;

            if (this._linuxDisksCount > 0 &&
                string.Compare(guid, "a4329c14-5560-4d08-953b-1581b263f3b3", true) != 0 &&
                string.Compare(guid, "D43F8FB2-71DD-46F3-9C11-85E02884D865", true) != 0)
            {
                return true;
            }

            return false;
        }

        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            // An empty list passes. The first disk whose machine reports an older agent fails the
            // whole selection.
            foreach (paLogicalDiskRecord record in this._logicalDiskRecords)
            {
                if (!CheckMinSupportedClientAgentVersion(minVersion, record.oMachine))
                {
                    return false;
                }
            }

            return true;
        }

        public override void OnRecordAdded(paRecord record)
        {
            if (record is paLogicalDiskRecord diskRecord)
            {
                this._logicalDiskRecords.Add(diskRecord);
            }
        }

        public override void OnRecordRemoved(paRecord record)
        {
            if (record is paLogicalDiskRecord diskRecord)
            {
                this._logicalDiskRecords.Remove(diskRecord);
            }
        }

        public override void OnSelectionCleared()
        {
            this._logicalDiskRecords.Clear();
            this._linuxDisksCount = 0;
        }

        public override void RecalcSelection(IEnumerable<paRecord> selection)
        {
            OnSelectionCleared(); // clear all

            // Each record goes to OnRecordAdded, which keeps only logical disks, while Linux disks
            // are counted here. For example, two Linux disks and one other disk give a count of 2
            // and three listed disks.
            if (selection.Count() > 0)
            {
                foreach (var record in selection)
                {
                    OnRecordAdded(record);
                    if (record is paLinuxLogicalDiskRecord)
                    {
                        this._linuxDisksCount++;
                    }
                }
            }
        }
    }
}
