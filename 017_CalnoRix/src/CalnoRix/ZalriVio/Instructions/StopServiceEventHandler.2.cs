/*
 * Implements the stop-service action. On creation it runs the base logic and then stamps the stop
 * operation code on the action. Its default property bag declares serviceName and then appends the
 * inherited defaults, and errors while building it are traced.
 */
using System;
using CalnoRix.ZalriVio.Client.Controllers.ServicesInstructions;
using CalnoRix.ZalriVio.Client.Controllers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using CalnoRix.ServicesDashboardShared;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Engines;
using Dashboards.Shared.Objects.ActionInvokedOnSelectedRecords;

namespace CalnoRix.ZalriVio.Instructions
{
	public class StopServiceEventHandler : ActionEventHandler
	{
		public StopServiceEventHandler ()
		{	
		}
		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			base.OnActionCreated(e);
			// Runs after base.OnActionCreated, so the stop code overrides any opCode set there.
			e.Action.SetProperty("opCode", Convert.ToInt32(ServiceProviderOperationCode.StopService));
		}
		
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag bag = new ActionPropertyBag();
			
			try
			{
				ActionProperty serviceNameProp = new ActionProperty("serviceName", ActionPropertyType.String, false, "The name of the service to stop.");
				bag.AddOrEdit(serviceNameProp);

				// Base entries are added only if their lowercased name is not already a key, so
				// serviceName here wins.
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
				// Not rethrown; the bag is returned with whatever was added before the exception.
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Stop Service./r/nError: "+ex.Message);	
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
