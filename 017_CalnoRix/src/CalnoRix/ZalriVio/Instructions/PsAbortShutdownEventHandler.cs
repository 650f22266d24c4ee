/*
 * Sets every created action to abort a pending shutdown, unconditionally, with option a, the abort
 * operation code and an enabled result view, then lets the Ps shutdown base decide whether to show
 * the interaction.
 */
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class PsAbortShutdownEventHandler : PsShutdownBaseEventHandler
    {
        public PsAbortShutdownEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            int nOperation = (int)MachineWindowsActionType.Abort_Shutdown;
            string shutdownOption = "a";
            int operation = nOperation;
            e.Action.SetProperty("shutdownOption", shutdownOption);
            e.Action.SetProperty("operation", operation);
            e.Action.SetProperty("viewResults", true);

            base.OnActionCreated(e);
        }
    }
}
