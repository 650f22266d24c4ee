using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Instructions;
using Version = System.Version;

namespace paConsole.UI.Interactive
{
    /// <summary>
    /// Returning true from FilterOperation hides the action for the current selection; false leaves
    /// it shown. Only process records are tracked, keyed by identity.
    /// </summary>
    public class ProcessesInteractiveOperationFilter : InteractiveOperationFilter
    {
        private Dictionary<string, paProcessRecord> _selectedProcesses;
        private paConsoleEngine _paConsoleEngine;
        /// <summary>
        /// Number of Linux process records in the current selection; any value above zero switches
        /// FilterOperation to the Linux rules.
        /// </summary>
        private int _linuxServerProcessCount;
        public ProcessesInteractiveOperationFilter(paConsoleEngine oEngine)
        {
            _paConsoleEngine = oEngine;
            _selectedProcesses = new Dictionary<string, paProcessRecord>();
        }
        /// <summary>
        /// Incremental add, remove and clear are ignored here, so the selection state changes only
        /// through RecalcSelection.
        /// </summary>
        public override void OnRecordAdded(paRecord record)
        {

        }

        public override void OnRecordRemoved(paRecord record)
        {

        }

        public override void OnSelectionCleared()
        {

        }

        public override void RecalcSelection(IEnumerable<paRecord> selection)
        {
            // The whole selection is rebuilt each time, so both the map and the Linux count start
            // again from empty and zero.
            _selectedProcesses.Clear();
            _linuxServerProcessCount = 0;//reset

            foreach (var selectedRecord in selection)
            {
                if (selectedRecord is paProcessRecord processRecord)
                {
                    // Keying by Identity means a record selected twice is counted once in the map,
                    // but the Linux count below still rises for each occurrence.
                    _selectedProcesses[processRecord.Identity] = processRecord;
                    if (processRecord is paLinuxProcessRecord)
                    {
                        _linuxServerProcessCount++;
                    }
                }
            }
        }
        public override bool FilterOperation(InteractiveOperation operation)
        {
            // With no process selected nothing is hidden, which also keeps the First() calls
            // further down from throwing on an empty map.
            if (_selectedProcesses.Count <= 0)
            {
                return false;
            }
            string operationID = Convert.ToString(operation.oOperationId);

            bool isOrgSamlEnabled = _paConsoleEngine.IsOrganizationSAMLEnabled();
            bool isConsoleInCuForVirtualServersMode = ConsoleEdition.IsConsoleInCuForVirtualServersMode;

            // The SAML and virtual-server checks come before the Linux branch, so they hide these
            // actions for Linux selections too.
            if (isOrgSamlEnabled && string.Compare(operationID, "a4329c14-5560-4d08-953b-1581b263f3b3", true) == 0)
            {
                //Menu item "Reconnect Current User"
                return true;
            }
            if (isConsoleInCuForVirtualServersMode && string.Compare(operationID, "ae923021-12c5-4024-9f27-edd04e1f7b83", true) == 0)
            {
                //Menu item "Go To Device"
                return true;
            }

            //#Linux
            if (_linuxServerProcessCount > 0)
            {
                //Under linux we do not view reconnect and logoff properties
                if (string.Compare(operationID, "a4329c14-5560-4d08-953b-1581b263f3b3", true) == 0 ||
                    string.Compare(operationID, "D43F8FB2-71DD-46F3-9C11-85E02884D865", true) == 0)
                {
                    // Even one Linux process in a mixed selection makes the whole selection follow
                    // these rules, and the Windows checks below are skipped.
                    return false;
                }
                //No filterin for linux servers
                return true;
            }

            //#Windows
            if (string.Compare(operationID, "CD690425-9572-4B20-B246-173DB1239913",
                true) == 0 &&//Menu item: "Process Properties"
                !AreRecordsFromSameMachine())
            //For a single machine this option is available, otherwise it is not!
            {
                // For example, two processes from machines A and B hide Process Properties, while
                // two from machine A leave it shown.
                return true; //considered as not from the same machine since they are from a couple of machines
            }

            // Both throttle actions need every selected process to share one CPUThrottling value:
            // all true shows only Remove, all false shows only Throttle, and a mix hides both.
            if (string.Compare(operationID, "9F3FD77F-2BCC-4651-BAC8-A11B455C9122", true) == 0 ||//Throttle CPU
                string.Compare(operationID, "EE35E2CE-F73B-41BA-9313-5D5B316DDA0C", true) == 0)//Remove CPU Threshold
            {
                // operation should be allowed only for processes which have the same throttling status
                // for example, we can't remove throttling for a few selected processes when some of them are not throttled

                var sameThrottlingStatus = true;
                var isThrottled = false;

                // Get the first process from the selected processes located in a dictionary to be able to get its throttling status
                var firstProcess = _selectedProcesses.Values.First();
                // If the first entry is null, isThrottled stays false, and the loop below would
                // then read CPUThrottling on that same null entry.
                if (firstProcess != null)
                {
                    isThrottled = firstProcess.CPUThrottling;
                }

                // Go through other processes and compare their throttling statuses
                foreach (var process in _selectedProcesses.Values)
                {
                    if (process.CPUThrottling != isThrottled)
                    {
                        sameThrottlingStatus = false;
                        break;
                    }
                }

                // if the processes have different throttling statuses, we do not allow this operation

                if (!sameThrottlingStatus)
                {
                    return true;
                }

                if (string.Compare(operationID, "9F3FD77F-2BCC-4651-BAC8-A11B455C9122", true) == 0 &&
                    isThrottled)
                {
                    //Throttle CPU should not be visible for Windows processes which are already Throttled
                    return true;
                }
                if (string.Compare(operationID, "EE35E2CE-F73B-41BA-9313-5D5B316DDA0C", true) == 0 &&
                    !isThrottled)
                {
                    //Remove CPU Thresholds should not be visible for Windows processes which are not yet Throttled
                    return true;
                }
            }

            // Any operation not matched above stays visible for Windows processes.
            return false;
        }

        /// <summary>
        /// Returns false as soon as one selected process's machine is below minVersion. An empty
        /// selection returns true.
        /// </summary>
        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            foreach (var record in _selectedProcesses.Values)
            {
                if (!CheckMinSupportedClientAgentVersion(minVersion, record.oMachine))
                    return false;
            }

            return true;
        }

        private bool AreRecordsFromSameMachine()
        {
            //In case where we currently have in selection processes from more than one machine, the return value should be false
            if (_selectedProcesses == null || _selectedProcesses.Count <= 0)
            {
                return false;
            }

            var firstItem = _selectedProcesses.Values.First();
            // Machines are compared by oGuid rather than by reference, so two machine objects with
            // the same GUID count as one machine.
            var firstMachineGuid = firstItem.oMachine.oGuid;
            foreach (var processRecord in _selectedProcesses.Values)
            {
                if (processRecord.oMachine.oGuid.CompareTo(firstMachineGuid) != 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
