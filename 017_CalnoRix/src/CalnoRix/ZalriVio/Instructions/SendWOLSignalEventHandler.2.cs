/*
 * Handles the wake-on-LAN action. Invocation only marks the operation to be dismissed from the
 * action progress bar and never prompts or cancels. Creation and completion are forwarded to the
 * interaction handler unconditionally, with no flag check as in the shutdown and message handlers.
 * The signature takes one machineKeys string, and the default bag adds machineRecords and macs
 * before the inherited defaults.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.UserInterface;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Controllers;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Engines;
using CalnoRix.ZalriVio.Feeds;
using Dashboards.Shared.MachineStatus;

namespace CalnoRix.ZalriVio.Instructions
{
	public class SendWOLSignalEventHandler : ActionEventHandler
	{
		public SendWOLSignalEventHandler ()
		{
		}

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			// The action always proceeds; the flag only keeps it off the progress bar.
			e.Operation.DismissFromActionProgressBar = true;
		}

		public override ISignatureBuilder CreateSignatureBuilder()
		{
			SignatureBuilder sb = new SignatureBuilder();
            // Several machines are passed in one string separated by semicolons, e.g. "k1;k2" for
            // two machines.
            ActionParameter macParam = new ActionParameter();
            macParam.Name = "machineKeys";
            macParam.ParameterType = ActionUIParameterType.String;
            macParam.Description = "Guids of managed computers seperated by semicolon (;)";
			return sb.In(macParam);
		}

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag bag = new ActionPropertyBag();

			try
			{
				// Typed as an output int, unlike macs, which is a plain string input.
				ActionProperty machineRecordsProp = new ActionProperty("machineRecords", ActionPropertyType.OutputInt, false, "The selected machine records guids.");
				bag.AddOrEdit(machineRecordsProp);

				ActionProperty macsProp = new ActionProperty("macs", ActionPropertyType.String, false, "The mac adresses list to 'Wake On LAN'.");
				bag.AddOrEdit(macsProp);
				
				// Inherited defaults are merged only where the lowercased name is not already a
				// key.
				foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
				{
					if (!bag.ContainsKey(prop.Name.ToLower()))
					{
						bag.AddOrEdit(prop);
					}
				}
			}
			catch (Exception ex)
			{
				// The exception is traced and the bag built so far is returned.
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Get Screenshot./r/nError: "+ex.Message);	
			}
			return bag;
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			// Always registers with the interaction handler, whatever the action's properties.
			ActionInteractionHandler.OnActionCreated(e);
		}
		
		public override void OnActionDone(paAction oAction)
		{
			// store the result
			ActionInteractionHandler.OnActionDone(oAction);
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
