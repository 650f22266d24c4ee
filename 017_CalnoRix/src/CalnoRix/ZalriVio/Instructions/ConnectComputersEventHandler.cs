/*
 * Client-side handler for a connect-computers action: when it runs on selected records, it hides
 * the operation from the action progress bar and reports that it has no UI component.
 */
using CalnoRix.ZalriVio.RepositoryProviders;

namespace CalnoRix.ZalriVio.Instructions
{
	public class ConnectComputersEventHandler : ActionEventHandler
	{
		public ConnectComputersEventHandler() : base() { }

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
            // No need to track the progress of these actions.
		    e.Operation.DismissFromActionProgressBar = true;
		}

		public override bool HasUIComponent
		{
			get { return false; }
		}
	}
}
