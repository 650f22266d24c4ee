/*
 * Implements the restart-service action. On creation it runs the base logic and then stamps the
 * restart operation code on the action. Its default property bag declares opCode and serviceName
 * ahead of the inherited defaults. If building the bag fails, the error is traced and the partial
 * bag is returned.
 */
using System;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Controllers;
using CalnoRix.ServicesDashboardShared;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Engines;
using Dashboards.Shared.Objects.ActionInvokedOnSelectedRecords;

namespace CalnoRix.ZalriVio.Instructions
{
	public class RestartServiceEventHandler : ActionEventHandler
	{
		public RestartServiceEventHandler ()
		{		
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			base.OnActionCreated(e);
			// Written after base.OnActionCreated, so it overrides any opCode the base set.
			e.Action.SetProperty("opCode", Convert.ToInt32(ServiceProviderOperationCode.RestartService));
		}
		
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag bag = new ActionPropertyBag();

			try
			{
				ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
				bag.AddOrEdit(opCode);

				ActionProperty serviceNameProp = new ActionProperty("serviceName", ActionPropertyType.String, false, "The name of the service to restart.");
				bag.AddOrEdit(serviceNameProp);
                    
				// Adds inherited defaults only when their lowercased name is not already a key, so
				// opCode and serviceName defined here win.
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
				// The exception is traced but not rethrown; the bag is returned with whatever
				// entries were added before the failure.
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Start Service./r/nError: "+ex.Message);	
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
