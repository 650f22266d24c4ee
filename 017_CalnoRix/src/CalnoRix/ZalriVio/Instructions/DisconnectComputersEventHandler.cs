/*
 * Marks a disconnect-computers action invoked on selected records so it is left off the action
 * progress bar, and declares no UI component.
 */
namespace CalnoRix.ZalriVio.Instructions
{
	public class DisconnectComputersEventHandler : ActionEventHandler
	{
		#region CTOR
		public DisconnectComputersEventHandler(){}
		#endregion

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			e.Operation.DismissFromActionProgressBar = true;
		}

        public override bool HasUIComponent => false;
    }
}
