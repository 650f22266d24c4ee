/*
 * Decides, for each basic interactive operation, whether the security policy of the current
 * selection lets it run, and shows the result by disabling the operation. RecalcSelection must run
 * first. It turns the selected records into a map of securable records with no duplicates, expands
 * aggregation records into their related machines, and remembers the entity type of the last
 * record. FilterOperation then resolves the instruction for the operation and checks three things
 * in order: management instructions against the launch-controllers setting, scope mismatches
 * against SBA run rights, and everything else against the evaluator registered for that operation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Evaluators;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using InstructionType = CalnoRix.ZalriVio.Instructions.InstructionType;

namespace paConsole.UI.SecurityPolicy
{
    public class SecurityPolicyOperationsFilter : paConsole.UI.Interactive.InteractiveOperationFilter
    {
        private const string CM_TAKE_SNAPSHOT_OP_CATALOG_ID = "acc3e95f-cf34-4f75-a919-075b5a7e2f43";

        private paConsoleEngine m_engine;
        /// <summary>
        /// Securable records of the current selection, keyed by their oGuid string; each
        /// RecalcSelection call rebuilds this from scratch.
        /// </summary>
        private Dictionary<String, ISecurableRecord> m_selection;
        /// <summary>
        /// Entity type of the last record visited by RecalcSelection; FilterOperation compares it
        /// with the atomic entity of the instruction to detect a mismatch between local and
        /// non-local scope.
        /// </summary>
        private CalnoRix.ZalriVio.eEntityType _currentEntity;
        /// <summary>
        /// FilterOperation overwrites this with the evaluator returned for each operation ID.
        /// </summary>
        private SecurityPolicyDefaultEvaluator _securityPolicyDefaultEvaluator;
        private CalnoRix.ZalriVio.Client.Records.DB.IRelatedEntitiesProvider m_oRelatedEntitiesProvider;

        public SecurityPolicyOperationsFilter(paConsoleEngine oEngine)
        {
            m_selection = new Dictionary<String, ISecurableRecord>();
            _securityPolicyDefaultEvaluator = new SecurityPolicyDefaultEvaluator();
            m_engine = oEngine;
            m_oRelatedEntitiesProvider = oEngine.GetProvider<CalnoRix.ZalriVio.Client.Records.DB.IRelatedEntitiesProvider>();
        }

        #region Private Properties

        /// <summary>
        /// Count of records in current selection
        /// </summary>
        private int selectionCount
        {
            get
            {
                return (m_selection.Count);
            }
        }

        #endregion

        #region InteractiveOperationFilter Members

        public override void OnRecordAdded(paRecord record)
        {
        }

        public override void OnRecordRemoved(paRecord record)
        {
        }

        public override void OnSelectionCleared()
        {
        }

        /// <summary>
        /// A record that has its own securable record adds that record directly. A record without
        /// one adds the securable records of its related Machine entities, found by traversing up
        /// and down, but only if it is an IAggregationRecord; any other such record is dropped.
        /// </summary>
        public override void RecalcSelection(IEnumerable<paRecord> selection)
        {
            m_selection.Clear();

            List<ISecurableRecord> selectableItems = new List<ISecurableRecord>();

            foreach (var record in selection)
            {
                _currentEntity = record.EntityType;
                ISecurableRecord securableRecord = record.SecurableRecord;
                if (securableRecord == null)
                {
                    if (record is IAggregationRecord)
                    {
                        foreach (paRecord relatedRecord in m_oRelatedEntitiesProvider.GetRelatedEntities(record, CalnoRix.ZalriVio.EntityTypes.Machine, CalnoRix.ZalriVio.Client.Records.DB.RelationTraversalModes.UpAndDown))
                        {
                            securableRecord = relatedRecord.SecurableRecord;
                            if (securableRecord != null)
                            {
                                selectableItems.Add(securableRecord);
                            }
                        }
                    }
                }
                else
                {
                    selectableItems.Add(securableRecord);
                }
            }

            // Removes duplicates by GUID string, so a machine reached both through an aggregation
            // and by direct selection is stored once, as the first copy collected.
            foreach (ISecurableRecord securableRecord in selectableItems)
            {
                string guid = securableRecord.oGuid.ToString();
                if (!m_selection.ContainsKey(guid))
                {
                    m_selection[guid] = securableRecord;
                }
            }
        }

        /// <summary>
        /// Returns true only when no securable records are selected. Every other path returns false
        /// and reports the policy outcome only by clearing operation.bEnabled. Operations that are
        /// not basic are left untouched.
        /// </summary>
        public override bool FilterOperation(InteractiveOperation operation)
        {
            try
            {
                if (operation.iOperationType != InstructionType.Basic)
                {
                    return false;
                }

                // With nothing securable selected there is nothing to check, so the enabled state
                // of the operation stays as it is.
                if (selectionCount <= 0)
                {
                    return true;
                }

                var strGuid = Convert.ToString(operation.oOperationId);

                var instruction = InstructionFactory.CreateFactory().GetInstruction(strGuid);

                // Management instructions are gated only by the global launch-controllers setting
                // and never reach the per-record evaluator.
                if (IsManagementInstruction(instruction))
                {
                    if (!SecurityPolicyFactory.Instance.IsAllowLaunchControllers())
                    {
                        operation.bEnabled = false;
                    }
                    return false;
                }

                // When the atomic entity of the instruction and the selected entity differ in
                // local scope, the evaluator is skipped; SBA instructions instead have their run
                // rights evaluated for each selected record.
                if (SecurityPolicyFactory.Instance.IsLocalScope((CalnoRix.ZalriVio.eEntityType)instruction.AtomicEntity) != SecurityPolicyFactory.Instance.IsLocalScope(_currentEntity))
                {
                    if (instruction.IsSBA)
                    {
                        foreach (ISecurableRecord securableRecord in m_selection.Values)
                        {
                            SBAEvaluator.EvaluateRunSBARights(securableRecord, instruction);
                        }
                    }
                    return false;
                }


                // A single record that fails the evaluator disables the operation for the whole
                // selection, and nothing in the loop enables it again.
                _securityPolicyDefaultEvaluator = SecurityPolicyFactory.Instance.GetEvaluator(strGuid);
                foreach (ISecurableRecord securableRecord in m_selection.Values)
                {
                    if (!_securityPolicyDefaultEvaluator.Evaluate(m_engine.SecurityPoliciesComponent, securableRecord, strGuid))
                    {
                        operation.bEnabled = false;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while resolving or evaluating leaves the operation disabled.
                operation.bEnabled = false;
            }
            return false;
        }

        private bool CheckConstSnapshot(InteractiveOperation operation, string strGuid)
        {
            if (String.Compare(strGuid, CM_TAKE_SNAPSHOT_OP_CATALOG_ID, true) == 0)
            {
                foreach (ISecurableRecord securableRecord in m_selection.Values)
                {
                    if (SecurityPolicyFactory.Instance.IsAllSnapahotDisable(securableRecord))
                    {
                        operation.bEnabled = false;
                    }
                    return true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorts instructions by security category. Installed Software counts as management.
        /// Services and File System count as management unless Category is File System and the
        /// instruction is browsable. Registry counts as management unless Category is Registry and
        /// the instruction is browsable. Any other category does not. For example, File System with
        /// Browsable true returns false. Errors are logged and return false.
        /// </summary>
        private bool IsManagementInstruction(Instruction instruction)
        {
            try
            {
                switch (instruction.InstructionInfo.SecurityCategory)
                {
                    case "Registry":
                        {
                            if (String.Compare(instruction.InstructionInfo.Category, "Registry", true) == 0)
                            {
                                if (instruction.InstructionInfo.Browsable)
                                {
                                    return false;
                                }
                            }
                            // Leaving the switch here reaches the return true below it, so such
                            // Registry instructions count as management.
                            break;
                        }
                    case "Services":
                    case "File System":
                        {
                            if (String.Compare(instruction.InstructionInfo.Category, "File System", true) == 0)
                            {
                                if (instruction.InstructionInfo.Browsable)
                                {
                                    return false;
                                }
                            }
                            return true;
                        }
                    case "Installed Software":
                        {
                            return true;
                        }
                    default:
                        {
                            return false;
                        }
                }
                return true;
            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error has occurred during try get controllers entry id.\r\n" + sxEventLog.GetExceptionDescription(e, true));
                return false;
            }
        }

        /// <summary>
        /// This filter enforces no minimum client agent version.
        /// </summary>
        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            return true;
        }
        #endregion
    }
}
