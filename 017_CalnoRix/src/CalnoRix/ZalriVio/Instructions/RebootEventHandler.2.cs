/*
 * Handles the reboot action on top of the shared shutdown handler. In an interactive session it
 * forces the viewresults flag on and asks for Yes/No confirmation, cancelling on anything but Yes.
 * Otherwise it closes the open windows of the selected machines. On creation, unless the action is
 * flagged as an abort, it writes the reboot operation and the "r" shutdown option. It then hands
 * off to the base, which involves the interaction handler only when viewResults is true.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.UserInterface;
using log4net;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RebootEventHandler : ShutdownBaseEventHandler
	{
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public RebootEventHandler()
		{
		}
		
		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			// Non-interactive invocations skip the prompt and window closing and are never
			// cancelled here.
			if(!e.UserInteractive)
			{
				return;
			}
			
            ActionProperty actionProperty;

			// Turns on the result view for interactive runs when the bag holds that entry; if it
			// is absent the bag is left unchanged.
			if(e.PropertyBag.TryGetValue("viewresults", out actionProperty))
			{
				actionProperty.SetValue(true);
			}
			
			string msg = String.Format("You are about to reboot the selected machines, if you want to continue click Yes.");
			
			UserOptions response = e.Prompt(msg, "Reboot machine", PromptLevel.Warning, UserOptions.Yes | UserOptions.No, null);
			
			// Any answer other than Yes cancels the whole action before any window is touched.
			if(response != UserOptions.Yes)
			{
				e.Cancel = true;
				return;
			}

			// Close all machine windows before reboot
			CloseMachineWindows(e.SelectedRecords);
		}

		/// <summary>
		/// Gathers the names of selected records that are machine records with a non-empty name and
		/// asks the window closer to close their windows. A null closer or an empty name list ends
		/// the method quietly. Any exception is logged as a warning and swallowed, so closing
		/// windows cannot stop the reboot.
		/// </summary>
		private void CloseMachineWindows(System.Collections.IEnumerable atomicRecords)
		{
			try
			{
				var windowCloser = InstructionFactory.CreateFactory().MachineWindowCloser;
				if (windowCloser == null)
				{
					Log.Debug("MachineWindowCloser is null");
					return;
				}

				var machineNames = new System.Collections.Generic.List<string>();
				foreach (var record in atomicRecords)
				{
					var machineRecord = record as paMachineRecord;
					if (machineRecord != null && !string.IsNullOrEmpty(machineRecord.sName))
					{
						machineNames.Add(machineRecord.sName);
						Log.Debug("CloseMachineWindows: Adding machine '" + machineRecord.sName + "' to close list");
					}
				}

				if (machineNames.Count > 0)
				{
					Log.Info(string.Format(
						"CloseMachineWindows: Attempting to close windows for {0} machines: {1}",
						machineNames.Count, string.Join(", ", machineNames)));
					var closedCount = windowCloser.CloseWindowsForMachines(machineNames);
					Log.Info(string.Format("CloseMachineWindows: Closed {0} windows", closedCount));
				}
			}
			catch (Exception ex)
			{
				Log.Warn("Error closing machine windows", ex);
			}
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			// Abort actions keep their existing options. Only a real reboot gets operation and
			// shutdownOption written, and this happens before the base handler reads the action.
			if(!Convert.ToBoolean(e.Action.GetProperty("isAbort")))
			{
				int operation = (int)ShutdownOperations.Reboot;
				string shutdownOption = "r";
				
				e.Action.SetProperty("shutdownOption", shutdownOption);
				e.Action.SetProperty("operation", operation);
			}
			
			base.OnActionCreated(e);
		}
	}
}
