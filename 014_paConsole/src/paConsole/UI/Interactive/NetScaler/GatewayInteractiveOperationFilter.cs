/*
 * Works out what FilterOperation returns for the basic enable and disable instructions, based on
 * the gateway records currently selected. The selection callbacks keep a private list in step with
 * the console selection. ManageGateways reads that list when one of the two instruction IDs comes
 * in.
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
    public class GatewayInteractiveOperationFilter : InteractiveOperationFilter
    {
        /// <summary>
        /// Only paGatewayRecord instances enter this list; adding the same record twice keeps both
        /// entries, and Remove drops just the first match.
        /// </summary>
        private List<paGatewayRecord> _gatewayRecords;

        public GatewayInteractiveOperationFilter()
        {
            _gatewayRecords = new List<paGatewayRecord>();
        }

        public override bool FilterOperation(InteractiveOperation operation)
        {
            const string ENABLE = "5549CC97-8763-45EC-A5BF-807D3EC40170";
            const string DISABLE = "1E4C7E23-9919-4698-8E6D-205A3C5B5733";

            try
            {
                if (operation.iOperationType != InstructionType.Basic)
                {
                    return false;
                }

                var operationID = Convert.ToString(operation.oOperationId);


                var instructionFactory = InstructionFactory.CreateFactory();

                var instruction = instructionFactory.GetInstruction(operationID);

                var allowedEntityTypes = instruction.AllowedEntityTypes;

                // An instruction that does not list Gateway among its allowed entity types returns
                // false before the selection is looked at.
                if (!allowedEntityTypes.Contains(Gateway))
                    return false;

                // A string switch compares ordinally, so the converted ID must match a constant
                // exactly, letter case included.
                switch (operationID)
                {

                    case ENABLE:
                        return ManageGateways(true);
                    case DISABLE:
                        return ManageGateways(false);
                    default:
                        return false;

                }
            }
            catch (Exception)
            {
                // Exceptions from the factory, the instruction lookup or ManageGateways all end
                // here as false.
                return false;
            }
        }

        private bool ManageGateways(bool enable)
        {

            // A policy that disallows managing NetScaler connections yields true whatever the
            // selection holds.
            if (!SecurityPolicyFactory.Instance.IsAllowManageNetScalerConnections())
            {
                return true;
            }


            // True if any selected gateway already has the requested state, or if none is
            // selected. With enable true and three gateways, one of them enabled: 2 != 3, so true;
            // with all three disabled: 3 == 3 and the list is non-empty, so false.
            return _gatewayRecords.Count(p => p.GetGatewayEnabled() != enable) != _gatewayRecords.Count ||
                   _gatewayRecords.Count <= 0;
        }

        public override void OnRecordAdded(paRecord record)
        {
            if (record is paGatewayRecord gatewayRecord)
            {
                _gatewayRecords.Add(gatewayRecord);
            }
        }

        public override void OnRecordRemoved(paRecord record)
        {
            if (record is paGatewayRecord gatewayRecord)
            {
                _gatewayRecords.Remove(gatewayRecord);
            }
        }

        public override void OnSelectionCleared()
        {
            _gatewayRecords.Clear();
        }

        public override void RecalcSelection(IEnumerable<paRecord> selection)
        {
            OnSelectionCleared();

            if (selection.Count() <= 0)
                return;

            foreach (var record in selection)
            {
                if (record.EntityType == Gateway)
                    OnRecordAdded(record);
            }
        }

        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            foreach (var record in _gatewayRecords)
            {
                // Stops at the first gateway whose connection fails the base-class version check;
                // an empty list returns true.
                if (!CheckMinSupportedClientAgentVersion(minVersion, record.Connection))
                    return false;
            }
            return true;
        }

    }
}
