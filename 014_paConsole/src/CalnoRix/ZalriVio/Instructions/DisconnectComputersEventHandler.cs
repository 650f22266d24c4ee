/*
 * Action handler without a UI whose only work is to mark the selected-records operation for
 * dismissal from the action progress bar; completion does nothing.
 */
namespace CalnoRix.ZalriVio.Instructions
{
	public class DisconnectComputersEventHandler : ActionEventHandler
	{
		public DisconnectComputersEventHandler()
		{
		}

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			e.Operation.DismissFromActionProgressBar = true;
		}

		public override void OnActionDone(paAction oAction) 
		{ }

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
