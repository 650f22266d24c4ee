/*
 * Handles the shutdown action. Interactive invocations force viewresults on and ask for
 * confirmation. At creation, unless the action is flagged as an abort, it sets the "s" shutdown
 * option and the Shutdown operation code before delegating to the base.
 */
using System;
using CalnoRix.Services;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using libCalnoRixCommonGUI.Controls;


namespace CalnoRix.ZalriVio.Instructions
{
    public class ShutdownEventHandler : ShutdownBaseEventHandler
    {
        public ShutdownEventHandler()  { }
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Non-interactive calls return at once, without prompting or running the base handler.
            if(!e.UserInteractive)
                return;
            ActionProperty prop;
            // The bag is looked up by the lowercase key "viewresults"; if that entry is absent,
            // nothing is forced.
            if(e.PropertyBag.TryGetValue("viewresults" , out prop))
                prop.SetValue(true);
            if (MessageBoxEx.Show(string.Format("You are about to shutdown the selected computers, if you want to continue click Yes."),"Shutdown computer", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                   != DialogResult.Yes)
            {
                // The base handler still runs and sees the cancellation.
                e.Cancel = true;
            }
            base.OnActionInvokedOnSelectedRecords(e);
        }

        public override void OnActionCreated(CalnoRix.Services.ActionCreatedEventArgs e)
        {
            // A null isAbort converts to false, so an unset flag is treated as shutdown.
            if (!Convert.ToBoolean(e.Action.GetProperty("isAbort")))
            {
                int iOperation = (int)ShutdownType.Shutdown;
                string shutdownOption = "s";
                int operation = iOperation;
                e.Action.SetProperty("shutdownOption", shutdownOption);
                // The operation is stored as its decimal text, whereas the reboot handler stores
                // the integer itself.
                e.Action.SetProperty("operation", operation.ToString());
            }
            base.OnActionCreated(e);
        }
    }
}
