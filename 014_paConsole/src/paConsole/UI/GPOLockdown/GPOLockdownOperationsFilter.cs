/*
 * Decides which interactive operations count as having a lockdown restriction. Only Basic-type
 * operations with a non-empty display name can pass, and the answer for each name comes from
 * ADMFactory once and is then reused from a static cache. Record and selection notifications are
 * ignored, and any client agent version is accepted.
 */
using CalnoRix.ZalriVio.Instructions;
using System.Collections.Generic;
using log4net;
using System.Reflection;
using System;
using paConsole.UI;

namespace paConsole.UI.GPOLockdown
{
    public class GPOLockdownOperationsFilter : Interactive.InteractiveOperationFilter
    {
        private static readonly ILog logger =LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);       
        /// <summary>
        /// Shared by all instances but replaced by each constructor call, so creating a new filter
        /// discards earlier results; false answers are cached too.
        /// </summary>
        private static Dictionary<string, bool> cachedFilteringResults;
        public GPOLockdownOperationsFilter()
        {
            cachedFilteringResults = new Dictionary<string, bool>();
        }
        
        public override void OnRecordAdded(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
        }
        
        public override void OnRecordRemoved(CalnoRix.ZalriVio.Client.Records.paRecord record)
        {
        }
        
        public override void OnSelectionCleared()
        {
        }
        
        public override void RecalcSelection(IEnumerable<CalnoRix.ZalriVio.Client.Records.paRecord> selection)
        {
        }
        
        public override bool FilterOperation(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation operation)
        {
            try
            {
                if (operation.iOperationType != InstructionType.Basic)
                {
                    return false;
                }

                var res = true;
                var originalActionName = operation.RegDisplayName;
                if (string.IsNullOrEmpty(originalActionName))
                {
                    return false;
                }
                // Keys match case-sensitively, and a name seen before returns its stored answer
                // without asking ADMFactory again.
                if (!cachedFilteringResults.TryGetValue(originalActionName, out res))
                {
                    res= CalnoRix.Core.ADM.ADMFactory.IsActionHasLockdownRestriction(originalActionName);
                    cachedFilteringResults[originalActionName] = res;
                }
                return res;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the restriction lookup, yields false instead of
                // propagating, and nothing is cached for that name.
                logger.Error("Unexpected error during read filter Lockdown Restriction.", ex);
                return false;
            }
        }

        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            return true;
        }
    }
}
