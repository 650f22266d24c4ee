/*
 * Turns an invoked action into a change of view instead of a queued command. On invocation the
 * selection is cut down to the first paRecord, and when the action is then created it is cancelled
 * at once and the stored UI manager switches the dashboard to that record in the Computers view.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Enums;

namespace CalnoRix.ZalriVio.Instructions.GoTo
{
	public class ProcessToSessionEventHandler : ActionEventHandler
	{
		public ProcessToSessionEventHandler()
		{
		}

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			List<paRecord> selectedRecords = new List<paRecord>();
			// The operation is taken off the progress bar in every case, because it never runs as
			// a real action.
			e.Operation.DismissFromActionProgressBar = true;

			if (e.SelectedRecords != null)
			{
				foreach (var record in e.SelectedRecords)
				{
					var selectedRecord = record as paRecord;
					if (selectedRecord != null)
					{
						selectedRecords.Add(selectedRecord);

						// open the UI on the first item only
						e.SelectedRecords = selectedRecords;
						// The narrowed selection is marked as changed and the loop ends after the
						// first paRecord; if none is found, the selection is left as it was.
						e.CollectionChanged = true;
						return;
					}
				}
			}
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			// Cancelling first means the action never runs, even when the method returns early
			// below.
			e.Cancel = true;
			var selectedRecord = e.Record as paRecord;

			if (selectedRecord == null)
			{
				return;
			}

			// If no "uiManager" object is stored, or it is not an IUIManager, the view is not
			// switched.
			var uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as IUIManager;

			// Switch the UI to target machine in Dashboard
			uiManager?.SwitchToView(eUserView.Computers, selectedRecord);
		}

		public override bool HasUIComponent => false;
	}
}
