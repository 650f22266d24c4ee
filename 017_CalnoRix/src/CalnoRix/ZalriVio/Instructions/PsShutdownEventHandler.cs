/*
 * Runs a shutdown through the Ps shutdown utility after the user confirms, closing windows for the
 * selected machines, and fills in the shutdown settings on created actions that are not aborts.
 */
using System;
using log4net;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class PsShutdownEventHandler : PsShutdownBaseEventHandler
    {
        public PsShutdownEventHandler()
        {
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            string message = string.Format("You are about to PsShutdown/Abort PsShutdown computer, if you want to continue click Yes.");
            UserOptions userOption = e.Prompt(message, "PsShutdown machine", PromptLevel.Warning, UserOptions.Yes | UserOptions.No, null);
            // Declining cancels the action before any window is closed.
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
            // For a non-abort action, option s, the shutdown operation code and viewResults true
            // are written before the base runs, so the base then shows the interaction.
            if (!isAbort)
            {
                int nOperation = (int)MachineWindowsActionType.Shutdown;
                string shutdownOption = "s";
                int operation = nOperation;
                e.Action.SetProperty("shutdownOption", shutdownOption);
                e.Action.SetProperty("operation", operation);
                e.Action.SetProperty("viewResults", true);
            }

            base.OnActionCreated(e);
        }
    }
}
