using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;


namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Placeholder action: every creation is cancelled, so nothing is ever executed.
    /// </summary>
    public class SSHToLinuxEventHandler : ActionEventHandler
    {
        public SSHToLinuxEventHandler() : base()
        {
        }

        /// <summary>
        /// This callback is raised when an action is invoked on one ore more item.
        /// This callback enables you to dismiss the progress bar, raise message boxes etc.
        /// </summary>
        /// <param name="e">
        /// The ActionInvokedOnSelectedRecordsEventArgs instance containing the event data.
        /// </param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Keeps the action off the progress bar, since it never runs.
            e.Operation.DismissFromActionProgressBar = true;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Do not continue with this action.
            e.Cancel = true;
        }

        /// <summary>
        /// Returns a false value indicating whether this
        /// action handler has a UI component.
        /// </summary>
        /// <value>Returns false.</value>
        public override bool HasUIComponent
        {
            get { return false; }
        }

    }
}
