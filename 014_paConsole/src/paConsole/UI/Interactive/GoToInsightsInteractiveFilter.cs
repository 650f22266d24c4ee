/*
 * Controls a single "go to Insights" instruction, identified by a fixed GUID, and leaves every
 * other operation unfiltered. RecalcSelection keeps a copy of the selection, and the add, remove
 * and clear handlers do nothing. So FilterOperation sees only the selection from the most recent
 * RecalcSelection. The instruction returns true whenever the organization has SAML enabled;
 * otherwise it returns true only when the selection has more rows than the instruction's
 * MaxSelectedRows. Errors are traced and treated as not filtered.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace paConsole.UI.Interactive
{
    public class GoToInsightsInteractiveFilter : InteractiveOperationFilter
    {
        private paConsoleEngine _paConsoleEngine;
        private IEnumerable<paRecord> _selection;

        public GoToInsightsInteractiveFilter(paConsoleEngine oEngine)
        {
            _paConsoleEngine = oEngine;
        }

        #region Add Handlers. Inheritance InteractiveOperationsFilter
            public override void OnRecordAdded(paRecord record) { }
        #endregion

        #region Remove Handlers Inheritance InteractiveOperationsFilter
            public override void OnRecordRemoved(paRecord record) { }
        #endregion

        #region OnSelectionCleared Inheritance InteractiveOperationsFilter
            public override void OnSelectionCleared() { }
        #endregion

        #region RecalcSelection Inheritance InteractiveOperationsFilter

        public override void RecalcSelection(IEnumerable<paRecord> selection)
            {
            // Copying into a new list keeps later changes to the caller's sequence out of the
            // stored selection.
            _selection = new List<paRecord>(selection);
            }
        #endregion

        #region FilterOperation Inheritance InteractiveOperationsFilter
        public override bool FilterOperation(InteractiveOperation operation)
        {
            try
            {
                string instructionGUID = operation.oOperationId.ToString();

                if (instructionGUID == "a4329c14-5560-4d08-953b-1581b263f3b3")
                {
                    if (_paConsoleEngine.IsOrganizationSAMLEnabled())
                    {
                        return true;
                    }

                    var instruction = InstructionFactory.CreateFactory().GetInstruction(instructionGUID);
                    int maxSelectedRows = instruction.InstructionInfo.MaxSelectedRows;
                    // Example: with MaxSelectedRows 1, two selected rows return true and one row
                    // returns false. If RecalcSelection has not run, _selection is null and Count
                    // throws, which leads to the logged false result.
                    return _selection.Count() > maxSelectedRows;
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Failed to get Insights Operation Filter. " + sxDebug.GetRecursiveException(ex));
            }

            return false;
            }
        #endregion

        #region CheckMinSupportedClientAgentVersion Inheritance paFilter
       
        /// <summary>
        /// Always true, so client agent version never restricts this operation.
        /// </summary>
        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            return true;
        }
        #endregion
    }
}
