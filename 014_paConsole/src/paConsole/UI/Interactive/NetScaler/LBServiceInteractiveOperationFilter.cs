/*
 * Derives FilterOperation's result for the basic enable and disable instructions on LB services
 * from the LB-service records now selected. Selection events feed a private list. ManageLBServices
 * compares each listed record's enabled state against the requested one.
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
    public class LBServiceInteractiveOperationFilter : InteractiveOperationFilter
    {
        /// <summary>
        /// Holds paLBServiceRecord instances from the selection; OnSelectionCleared empties it and
        /// RecalcSelection refills it.
        /// </summary>
        private List<paLBServiceRecord> _lbServiceRecords;

        public LBServiceInteractiveOperationFilter()
        {
            _lbServiceRecords = new List<paLBServiceRecord>();
        }

        public override bool FilterOperation(InteractiveOperation operation)
        {
            const string ENABLE = "5EEA935B-6E70-4EA6-A105-60A9DF4D7B8F";
            const string DISABLE = "63D2E577-1F52-43D6-91D4-04F25DE5410C";

            try
            {
                if (operation.iOperationType != InstructionType.Basic)
                {
                    return false;
                }

                // The text form of the ID serves both the instruction lookup and the match against
                // the two constants.
                var operationID = Convert.ToString(operation.oOperationId);


                var instructionFactory = InstructionFactory.CreateFactory();

                var instruction = instructionFactory.GetInstruction(operationID);

                var allowedEntityTypes = instruction.AllowedEntityTypes;

                // LBService must be an allowed entity type of the resolved instruction; otherwise
                // the result is false.
                if (!allowedEntityTypes.Contains(LBService))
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
                // Failures anywhere above, including in ManageLBServices, fall through to false.
                return false;
            }
        }

        private bool ManageLBServices(bool enable)
        {

            if (!SecurityPolicyFactory.Instance.IsAllowManageNetScalerConnections())
            {
                return true;
            }


            // True when some selected service is already in the requested state, or when nothing
            // is selected. Enabling two disabled services: 2 == 2 with a non-empty list, so false.
            // If one were enabled, 1 != 2 gives true. With no services, 0 == 0, but the empty-list
            // test gives true.
            return _lbServiceRecords.Count(p => p.GetLBServiceEnabled() != enable) != _lbServiceRecords.Count ||
                   _lbServiceRecords.Count <= 0;
        }

        public override void OnRecordAdded(paRecord record)
        {
            if (record is paLBServiceRecord serviceRecord)
            {
                _lbServiceRecords.Add(serviceRecord);
            }
        }

        public override void OnRecordRemoved(paRecord record)
        {
            if (record is paLBServiceRecord serviceRecord)
            {
                _lbServiceRecords.Remove(serviceRecord);
            }
        }

        public override void OnSelectionCleared()
        {
            _lbServiceRecords.Clear();
        }

        public override void RecalcSelection(IEnumerable<paRecord> selection)
        {
            // Clearing first drops records that are no longer selected before the new selection is
            // added.
            OnSelectionCleared();

            if (selection.Count() <= 0)
                return;


            foreach (var record in selection)
            {
                // Records of other entity types are skipped, so a mixed selection keeps just the
                // LB services.
                if (record.EntityType == LBService)
                    OnRecordAdded(record);
            }

        }

        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            foreach (var record in _lbServiceRecords)
            {
                // A single service whose connection fails the minimum-version check makes the
                // whole result false.
                if (!CheckMinSupportedClientAgentVersion(minVersion, record.Connection))
                    return false;
            }
            return true;

        }
    }
}
