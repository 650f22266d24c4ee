namespace CalnoRix.ZalriVio.Instructions
{
    using CalnoRix.ZalriVio.Client.Adapters;
    using CalnoRix.General;

    /// <summary>
    /// Loader handler for deploying the .NET Framework.
    /// </summary>
    public class DeployDotNETFrameworkEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Create new instance of DeployDotNETFrameworkEventHandler
        /// </summary>
        public DeployDotNETFrameworkEventHandler()
            : base()
        {
        }
                
        /// <summary>
        /// When invoking action on the selected records.
        /// </summary>
        /// <param name="e">Invoked Event args</param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Only hides the operation from the progress bar; nothing else is done here.
            e.Operation.DismissFromActionProgressBar = true;
        }

        public override void OnActionDone(paAction oAction)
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
