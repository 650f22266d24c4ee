/*
 * Handles the SSH-to-Linux instruction by stopping its action flow at both points. Invocation only
 * takes the operation off the progress bar, and creation sets Cancel on the event. The handler has
 * no UI component and does nothing when an action is done. The alias paActions here points at this
 * handler's own namespace.
 */
using paActions = CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Records;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SSHToLinuxEventHandler : ActionEventHandler
    {

        public override void OnActionInvokedOnSelectedRecords(paActions.ActionInvokedOnSelectedRecordsEventArgs e)
        {
            e.Operation.DismissFromActionProgressBar = true;
        }

        public override void OnActionCreated(paActions.ActionCreatedEventArgs e)
        {
            // Cancelling at creation means this handler never passes a created action on.
            e.Cancel = true;
        }

        public override void OnActionDone(paActions.paAction oAction)
        {
        }

        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
