/*
 * Disables published applications. GetUserValidation lists the selected application names for
 * confirmation and aborts with an exception unless the user chooses Yes. OnActionCreated builds a
 * Set-BrokerApplication command with -Enabled $False and stores it, with ActionName and Flag, on
 * the action before calling base.OnActionCreated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DisablePublishedApps : XenDesktopActionEventHandler
    {
        #region Action Events

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e, out string adminAddress, out string name))
            {
                return;
            }
            // The bool false formats as False, so for the name Notes the command reads
            // Set-BrokerApplication -Name "Notes" -Enabled $False -AdminAddress "...". Only the
            // name and the address are escaped.
            string command = string.Format("Set-BrokerApplication -Name \"{0}\" -Enabled ${1} -AdminAddress \"{2}\"", PowerShellEscaping.EscapeForDoubleQuotes(name), false, PowerShellEscaping.EscapeForDoubleQuotes(adminAddress));
            e.Action.SetProperty("Command", command);
            e.Action.SetProperty("ActionName", "EnableDisableApp");
            e.Action.SetProperty("Flag", "false");
            base.OnActionCreated(e);
        }
        #endregion Action Events

        protected override bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
        {
            // Cast is lazy, so a selected record that is not a paXDPublishedApplicationRecord
            // throws InvalidCastException on first enumeration, at Count().
            IEnumerable<paXDPublishedApplicationRecord> selectedRecords = e.SelectedRecords.Cast<paXDPublishedApplicationRecord>();
            StringBuilder strb = new StringBuilder();
            bool oneSelectedRecord = selectedRecords.Count() == 1;
            if (selectedRecords != null)
            {
                foreach (paXDPublishedApplicationRecord item in selectedRecords)
                {
                    strb.Append(item.GetValue("Name").ToString());
                    strb.Append("\n");
                }
            }
            string names = strb.ToString();
            // Two apps A and B give "applications" followed by "A\nB\n" after the blank line. No
            // selection at all also gives the plural.
            string confirmMessage = string.Format("The following published application{0} will be disabled:\n\n{1}\nAre you sure?", oneSelectedRecord ? "" : "s", names);
            UserOptions action = e.Prompt(confirmMessage, "Disable Published Application",
                PromptLevel.Warning, UserOptions.Yes | UserOptions.No, null);
            // Any answer other than Yes hides the operation from the progress bar and throws, so
            // the method never returns false.
            if (action != UserOptions.Yes)
            {
                e.Operation.DismissFromActionProgressBar = true;
                throw new ActionAbortedException("Operation aborted");
            }
            return true;
        }
    }
}
