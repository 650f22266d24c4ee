/*
 * Defines the send-message action. It narrows a machine selection to that machine's named
 * sessions, supplies the default property bag that the message dialog edits, and returns that
 * dialog as the action's UI. OnActionDone is empty, so nothing follows completion.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using paConsole.UI.ActionsUIComponents;


namespace CalnoRix.ZalriVio.Instructions
{
	public class SendMessageEventHandler : ActionEventHandler
	{
		public SendMessageEventHandler()
		{
		}

		/// <summary>
		/// Only a machine selection is rewritten; for any other selected record the atomic record
		/// list stays as given. From a machine, entries that are not session records are dropped,
		/// and so are sessions with a null or empty user name. A machine with three sessions, one
		/// of them unnamed, yields two targets.
		/// </summary>
		public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
		{
			if(e.SelectedRecord is paMachineRecord )
			{
				List<paRecord> activeSessions = new List<paRecord>();
				foreach (object activeSession in e.AtomicRecords)
				{
					paSessionRecord sessionInfo = activeSession as paSessionRecord;
					if(sessionInfo != null && 
						!string.IsNullOrEmpty ( sessionInfo.oData.sUserName ))
					{
						activeSessions.Add(sessionInfo);
					}
				}

				e.AtomicRecords = activeSessions;
			}
		}

		public override void OnActionDone (paAction oAction)
		{
		}

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag properties = new ActionPropertyBag();
			try
			{
				//title
				ActionProperty captionProperty = 
					new ActionProperty("title", ActionPropertyType.Predefined, 
					false, "The title of the message.");
				properties.AddOrEdit(captionProperty);
                 //message
				ActionProperty messageProperty = 
					new ActionProperty("message", ActionPropertyType.Predefined, 
					false, "The content of the message.");
				properties.AddOrEdit(messageProperty);
				//message timeout
				ActionProperty messageTimeoutProperty = 
					new ActionProperty("messageTimeout", ActionPropertyType.Predefined, 
					false, "The time to wait before close the process.");
				properties.AddOrEdit(messageTimeoutProperty);

				//timeout
				ActionProperty timeoutProperty = 
					new ActionProperty("wait", 
					ActionPropertyType.Predefined, 
					false, "The time to wait before fail the action.");
				properties.AddOrEdit(timeoutProperty);

				//message options
				ActionProperty messageOptionsProperty = 
					new ActionProperty("messageOptions", 
					ActionPropertyType.Predefined, 
					false, "The message options");
				properties.AddOrEdit(messageOptionsProperty);

				//return value
				ActionProperty retvalProperty = 
					new ActionProperty("retval", 
					ActionPropertyType.Predefined, false, "The return value.");
				properties.AddOrEdit(retvalProperty);


				//add back remainders
				foreach (ActionProperty remainder in base.CreateDefaultActionPropertyBag().Values)
				{
					if (!properties.ContainsKey(remainder.Name.ToLower()))
						properties.AddOrEdit(remainder);

				}
			}
			catch(Exception ex)
			{
				// On any failure a warning is traced, and the bag is still returned with whatever
				// was added before the error.
				sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Send message" +
					"./r/nError: " + ex.Message);
			}
			return properties;
		}



		//classes
		public override IActionUIComponent GetUIComponent ( )
		{
			// HasUIComponent is always true, so this is the editor for the action, and a new
			// dialog is built on each call.
			return new SendMessageDialog ( );
		}
		public override bool HasUIComponent
		{
			get
			{
				return true;
			}
		}
	}
}
