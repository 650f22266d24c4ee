/*
 * Marks a connect-computers action invoked on selected records so it is left off the action
 * progress bar, and declares no UI component.
 */
namespace CalnoRix.ZalriVio.Instructions
{
	public class ConnectComputersEventHandler : ActionEventHandler
	{
		#region CTOR
		public ConnectComputersEventHandler(){}
		#endregion

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			e.Operation.DismissFromActionProgressBar = true;
		}

        public override bool HasUIComponent => false;
    }
}
