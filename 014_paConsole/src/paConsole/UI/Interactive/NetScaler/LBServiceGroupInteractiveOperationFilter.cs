/*
 * Works out FilterOperation's result for the basic enable and disable instructions that apply to
 * LB service groups, based on the service-group records in the current selection. The add, remove,
 * clear and recalc callbacks maintain a private list, which ManageLBServices and the client-agent
 * version check then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using static CalnoRix.ZalriVio.eEntityType;
using CalnoRix.ZalriVio.Instructions;
using Version = System.Version;

namespace paConsole.UI.Interactive.NetScaler
{
    public class LBServiceGroupInteractiveOperationFilter : InteractiveOperationFilter
    {
        /// <summary>
        /// Filled only with paLBServiceGroupRecord instances; RecalcSelection rebuilds it, and the
        /// single-record callbacks adjust it.
        /// </summary>
        private List<paLBServiceGroupRecord> _lbServiceGroupRecords;

        public LBServiceGroupInteractiveOperationFilter()
        {
            _lbServiceGroupRecords = new List<paLBServiceGroupRecord>();
        }

        public override bool FilterOperation(InteractiveOperation operation)
        {
            const string ENABLE = "16B64F59-2CBA-46ED-AB7F-A5F15F8999F1";
            const string DISABLE = "DB2E848A-9FD0-438E-9083-2561A3F63E14";

            try
            {
                // Non-basic instruction types return false before any instruction is resolved.
                if (operation.iOperationType != InstructionType.Basic)
                {
                    return false;
                }

                var operationID = Convert.ToString(operation.oOperationId);


                var instructionFactory = InstructionFactory.CreateFactory();

                var instruction = instructionFactory.GetInstruction(operationID);

                var allowedEntityTypes = instruction.AllowedEntityTypes;

                // Only instructions whose allowed entity types include LBServiceGroup go on to the
                // ID check.
                if (!allowedEntityTypes.Contains(LBServiceGroup))
                    return false;

                switch (operationID)
                {

                    case ENABLE:
                        return ManageLBServices(true);
                    case DISABLE:
                        return ManageLBServices(false);
                    default:
                        return false;

                }
            }
            catch (Exception)
            {
                // Any exception raised while resolving the instruction or counting records yields
                // false.
                return false;
            }
        }

        private bool ManageLBServices(bool enable)
        {

            // Without the NetScaler-connection management permission the method returns true at
            // once.
            if (!SecurityPolicyFactory.Instance.IsAllowManageNetScalerConnections())
            {
                return true;
            }


            // True when at least one selected group already matches the requested state, or when
            // the list is empty. For disable with groups [enabled, disabled]: one differs, 1 != 2,
            // so true; with both enabled, 2 == 2 and the list is non-empty, so false.
            return _lbServiceGroupRecords.Count(p => p.GetLBServiceGroupEnabled() != enable) !=
                   _lbServiceGroupRecords.Count || _lbServiceGroupRecords.Count <= 0;
        }

        public override void OnRecordAdded(paRecord record)
        {
            if (record is paLBServiceGroupRecord serviceGroupRecord)
            {
                _lbServiceGroupRecords.Add(serviceGroupRecord);
            }
        }

        public override void OnRecordRemoved(paRecord record)
        {
            if (record is paLBServiceGroupRecord serviceGroupRecord)
            {
                _lbServiceGroupRecords.Remove(serviceGroupRecord);
            }
        }

        public override void OnSelectionCleared()
        {
            _lbServiceGroupRecords.Clear();
        }

        public override void RecalcSelection(IEnumerable<paRecord> selection)
        {
            OnSelectionCleared();

            // An empty selection leaves the list cleared; Count() enumerates the selection once
            // before the loop enumerates it again.
            if (selection.Count() <= 0)
                return;


            foreach (var record in selection)
            {
                if (record.EntityType == LBServiceGroup)
                    OnRecordAdded(record);
            }

        }

        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            foreach (var record in _lbServiceGroupRecords)
            {
                // Each group's Connection must pass the base-class check, and the first failure
                // returns false.
                if (!CheckMinSupportedClientAgentVersion(minVersion, record.Connection))
                    return false;
            }
            return true;
        }
    }

}
