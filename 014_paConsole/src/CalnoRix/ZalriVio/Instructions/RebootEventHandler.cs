/*
 * Handles the reboot action. On invocation it confirms with the user, and on creation it sets the
 * reboot option and operation code unless the action is an abort.
 */
using System;
using CalnoRix.Services;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using libCalnoRixCommonGUI.Controls;


namespace CalnoRix.ZalriVio.Instructions
{
    public class RebootEventHandler : ShutdownBaseEventHandler
    {
        public RebootEventHandler()
        { }
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Non-interactive invocations return before the prompt and before the base handler is
            // called, so viewresults is not forced and the base logic is skipped.
            if (!e.UserInteractive)
                return;
            ActionProperty prop;
            // The flag is forced on only if the bag already holds a "viewresults" entry; otherwise
            // nothing is added.
            if (e.PropertyBag.TryGetValue("viewresults", out prop))
                prop.SetValue(true);
            if (MessageBoxEx.Show(string.Format("You are about to reboot the selected computers, if you want to continue click Yes."),"Reboot computer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                    != DialogResult.Yes)
            {
                // The base handler still runs after a refusal and sees the cancelled state.
                e.Cancel = true;
            }
            base.OnActionInvokedOnSelectedRecords(e);
        }

        public override void OnActionCreated(CalnoRix.Services.ActionCreatedEventArgs e)
        {
            // Unlike the PsShutdown handler, viewResults is not set at creation; it is only forced
            // during interactive invocation.
            if (!Convert.ToBoolean(e.Action.GetProperty("isAbort")))
            {
                int iOperation = (int)ShutdownType.Reboot;
                string shutdownOption = "r";
                int operation = iOperation;
                e.Action.SetProperty("shutdownOption", shutdownOption);
                e.Action.SetProperty("operation", operation);
            }
            base.OnActionCreated(e);
        }
    }
}
