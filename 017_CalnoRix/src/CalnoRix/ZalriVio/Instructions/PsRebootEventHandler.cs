/*
 * Handles a reboot through the Ps shutdown utility. The user must confirm before machine windows
 * are closed, and a created action receives the reboot settings unless it is flagged as an abort.
 */
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class PsRebootEventHandler : PsShutdownBaseEventHandler
    {
        public PsRebootEventHandler()
        {
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            string message = string.Format("You are about to Reboot/Abort PsReboot machine, if you want to continue click Yes.");
            UserOptions userOption = e.Prompt(message, "PsReboot machine", PromptLevel.Warning, UserOptions.Yes | UserOptions.No, null);
            // Any answer other than Yes cancels the action, so no windows are closed.
            if (userOption != UserOptions.Yes)
            {
                e.Cancel = true;
                return;
            }

            CloseMachineWindows(e.SelectedRecords);
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var isAbort = Convert.ToBoolean(e.Action.GetProperty("isAbort"));
            // An abort keeps whatever option and operation it already carries. Because viewResults
            // is not set in that case, the base shows the interaction only if the flag was already
            // true.
            if (!isAbort)
            {
                int nOperation = (int)MachineWindowsActionType.Reboot;
                string shutdownOption = "r";
                int operation = nOperation;
                e.Action.SetProperty("shutdownOption", shutdownOption);
                e.Action.SetProperty("operation", operation);
                e.Action.SetProperty("viewResults", true);
            }

            base.OnActionCreated(e);
        }
    }
}
