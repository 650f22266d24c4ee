/*
 * Handles shutdown of the selected machines on top of ShutdownBaseEventHandler. In an interactive
 * run it turns on the result view, asks for confirmation and closes open windows for those
 * machines. On creation it writes the shutdown option and operation unless the action is an abort.
 * Unlike the Ps variants, it stores the operation code as a string.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ShutdownEventHandler : ShutdownBaseEventHandler
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ShutdownEventHandler()
        {
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // A non-interactive run returns at once, so there is no prompt, no viewresults change
            // and no window closing.
            if (!e.UserInteractive) return;
            // The entry is looked up under its lowercase key and is set only if it is present in
            // the bag.
            if (e.PropertyBag.TryGetValue("viewresults", out var ap))
            {
                ap.SetValue(true);
            }
            var msg = $"You are about to shutdown the selected machines, if you want to continue click Yes.";
            var r = e.Prompt(msg, "Shutdown machine", PromptLevel.Warning, UserOptions.Yes | UserOptions.No);
            if (r != UserOptions.Yes)
            {
                e.Cancel = true;
                return;
            }
            CloseMachineWindows(e.SelectedRecords);
        }

        /// <summary>
        /// Uses the same collection rule as the Ps base helper, with logging added: named machines
        /// are gathered, and the closer reports how many windows it closed.
        /// </summary>
        private void CloseMachineWindows(System.Collections.IEnumerable selectedRecords)
        {
            try
            {
                IMachineWindowCloser closer = InstructionFactory.CreateFactory().MachineWindowCloser;
                if (closer == null)
                {
                    _logger.Debug("MachineWindowCloser is null");
                    return;
                }

                var hostnames = new List<string>();
                foreach (object obj in selectedRecords)
                {
                    if (obj is paMachineRecord rec && !string.IsNullOrEmpty(rec.sName))
                    {
                        hostnames.Add(rec.sName);
                        _logger.Debug($"CloseMachineWindows: Adding machine '{rec.sName}' to close list");
                    }
                }

                if (hostnames.Count > 0)
                {
                    _logger.Info($"CloseMachineWindows: Attempting to close windows for {hostnames.Count} machines: {string.Join(", ", hostnames)}");
                    // For example, two named machines produce one call with both names and a
                    // logged count of the windows that were closed.
                    int closedWindows = closer.CloseWindowsForMachines(hostnames);
                    _logger.Info($"CloseMachineWindows: Closed {closedWindows} windows");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged as warnings and swallowed, so the shutdown itself goes on.
                _logger.Warn("Error closing machine windows", ex);
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var isAbort = Convert.ToBoolean(e.Action.GetProperty("isAbort"));
            if (!isAbort)
            {
                int nOperation = (int)MachineWindowsActionType.Shutdown;
                string shutdownOption = "s";
                int operation = nOperation;
                e.Action.SetProperty("shutdownOption", shutdownOption);
                e.Action.SetProperty("operation", operation.ToString());
            }

            base.OnActionCreated(e);
        }
    }
}
