/*
 * Hides one interactive operation, identified by a fixed GUID string, when the UI manager reports
 * that the Incidents user view is not enabled. The record and selection callbacks do nothing, and
 * every minimum client agent version is accepted. FilterOperation returns true only for that
 * matching operation with the view disabled; every other case returns false, including a null
 * engine and any exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.General;

namespace paConsole.UI.IncidentsViewer
{
    public class IncidentsOperationsFilter : paConsole.UI.Interactive.InteractiveOperationFilter
    {
        private paConsoleEngine _oEngine;

        #region Class Methods

        public IncidentsOperationsFilter(paConsoleEngine oEngine)
        {
            _oEngine = oEngine;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// No record or selection state is kept, so these callbacks are empty.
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
        }


        public override bool FilterOperation(CalnoRix.ZalriVio.Client.Interactive.InteractiveOperation operation)
        {
            try
            {
                if (_oEngine == null)
                    return false;

                // The comparison ignores case, so a Guid converted to its lowercase hyphenated
                // string still matches this uppercase literal.
                if (string.Compare(Convert.ToString(operation.oOperationId),
                        "D43F8FB2-71DD-46F3-9C11-85E02884D865", true) == 0)
                {
                    // If the UI manager is not a ZalriVioUIManager the call below throws; the
                    // catch logs it and the operation stays visible.
                    var uiManager = _oEngine.UIManager as ZalriVioUIManager;
                    var allowedView = uiManager.IsViewEnabled(eUserView.Incidents);
                    if (!allowedView)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are traced with the recursive exception text and fall through to return
                // false.
                sxTrace.WriteEvent(TraceEventType.Error,
                    "Failed to get Incidents Operation Filter. " + sxDebug.GetRecursiveException(e));
            }

            return false;
        }

        /// <summary>
        /// Every minimum client agent version passes this check.
        /// </summary>
        public override bool CheckMinSupportedClientAgentVersion(Version minVersion)
        {
            return true;
        }

        #endregion
    }
}
