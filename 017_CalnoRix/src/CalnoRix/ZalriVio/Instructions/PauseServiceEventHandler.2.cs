/*
 * Implements the pause-service action. When an action is created, it runs the base creation logic
 * and then writes the pause operation code onto the action. Its default property bag puts opCode
 * and serviceName first and then appends the inherited defaults. If building the bag throws, the
 * error is traced and whatever was built so far is returned.
 */
using System;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Controllers.ServicesInstructions;
using CalnoRix.ZalriVio.Client.Controllers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ServicesDashboardShared;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Engines;
using Dashboards.Shared.Objects.ActionInvokedOnSelectedRecords;

namespace CalnoRix.ZalriVio.Instructions
{
	public class PauseServiceEventHandler : ActionEventHandler
	{
		public PauseServiceEventHandler ()
		{		
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			base.OnActionCreated(e);
			// Set after the base call, so any opCode value the base wrote is replaced by the pause
			// code. The enum is stored as an int.
			e.Action.SetProperty("opCode", Convert.ToInt32(ServiceProviderOperationCode.PauseService));
		}

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag bag = new ActionPropertyBag();

			try
			{
				ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
				bag.AddOrEdit(opCode);

				ActionProperty serviceNameProp = new ActionProperty("serviceName", ActionPropertyType.String, false, "The name of the service to pause.");
				bag.AddOrEdit(serviceNameProp);

				// Appends inherited defaults, skipping any whose lowercased name is already a key,
				// so the two entries above keep precedence over same-named base entries.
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
				// Only traced; the caller still gets the entries added before the exception.
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Pause Service./r/nError: "+ex.Message);	
			}
			return bag;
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
