/*
 * Asks the user to confirm before a PsShutdown action runs on the selected records. When the
 * action is created, it fills in shutdown values unless the action is flagged as an abort.
 */
using System;
using CalnoRix.Services;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using libCalnoRixCommonGUI.Controls;


namespace CalnoRix.ZalriVio.Instructions
{
    public class PsShutdownEventHandler : PsShutdownBaseEventHandler
    {
        public PsShutdownEventHandler() { }
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // The prompt runs on every invocation, with no check for non-interactive use.
            if (MessageBoxEx.Show(string.Format("You are about to PsShutdown/Abort PsShutdown computer, if you want to continue click Yes."), "PsShutdown machine", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                   != DialogResult.Yes)
            {
                // Cancel is set but the base handler is still called, so the base receives the
                // cancelled state.
                e.Cancel = true;
            }
            base.OnActionInvokedOnSelectedRecords(e);
        }

        public override void OnActionCreated(CalnoRix.Services.ActionCreatedEventArgs e)
        {
            // A null isAbort converts to false, so an unset flag means shutdown; with isAbort
            // true, whatever values the action already has are left untouched.
            if (!Convert.ToBoolean(e.Action.GetProperty("isAbort")))
            {
                int iOperation = (int)ShutdownType.Shutdown;
                string shutdownOption = "s";
                int operation = iOperation;
                e.Action.SetProperty("shutdownOption", shutdownOption);
                e.Action.SetProperty("operation", (object)operation);
                e.Action.SetProperty("viewResults", true);
            }
            base.OnActionCreated(e);
        }


    }
}
