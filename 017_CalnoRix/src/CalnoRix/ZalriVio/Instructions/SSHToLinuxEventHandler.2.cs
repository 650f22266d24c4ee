namespace CalnoRix.ZalriVio.Instructions
{
    #region SSHToLinuxEventHandler

    /// <summary>
    /// SSHToLinuxEventHandler
    /// </summary>
    public class SSHToLinuxEventHandler : ActionEventHandler
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SSHToLinuxEventHandler"/> class.
        /// </summary>
        public SSHToLinuxEventHandler()
        {
        }

        #endregion

        #region OnActionInvokedOnSelectedRecords

        /// <summary>
        /// Called when [action invoked on selected records].
        /// </summary>
        /// <param name="e">The <see cref="CalnoRix.ZalriVio.Instructions.ActionInvokedOnSelectedRecordsEventArgs"/> instance containing the event data.</param>
        public override void OnActionInvokedOnSelectedRecords(CalnoRix.ZalriVio.Instructions.ActionInvokedOnSelectedRecordsEventArgs e)
        {
            e.Operation.DismissFromActionProgressBar = true;
        }

        #endregion

        #region OnActionCreated

        /// <summary>
        /// Called when [action created].
        /// </summary>
        /// <param name="e">The <see cref="CalnoRix.ZalriVio.Instructions.ActionCreatedEventArgs"/> instance containing the event data.</param>
        public override void OnActionCreated(CalnoRix.ZalriVio.Instructions.ActionCreatedEventArgs e)
        {
            e.Cancel = true;
        }

        #endregion

        #region HasUIComponent

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        #endregion
    }

    #endregion SSHToLinuxEventHandler
}
