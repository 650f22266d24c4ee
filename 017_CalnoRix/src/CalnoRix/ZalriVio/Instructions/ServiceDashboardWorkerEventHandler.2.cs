/*
 * Backs a worker action with no UI that carries service-dashboard requests. Its default bag
 * declares request inputs (operation code, service display name and name) and the outputs a
 * response fills (request id, response text, a property dictionary and a read/write marker),
 * followed by inherited defaults. When the action finishes, it fetches the service provider
 * factory stored under "serviceFactory" and passes it the action. If no such factory is stored,
 * completion is ignored.
 */
using System;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.UserInterface;
using CalnoRix.ZalriVio.Client.Controllers;
using CalnoRix.ZalriVio.Client.Controllers.ServicesInstructions;
using CalnoRix.ServicesDashboardShared;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Engines;
using Dashboards.Shared.Objects.ActionInvokedOnSelectedRecords;

namespace CalnoRix.ZalriVio.Instructions
{
	public class ServiceDashboardWorkerEventHandler : ActionEventHandler
	{
		public ServiceDashboardWorkerEventHandler()
		{
		}

		public override bool HasUIComponent
		{
			get 
			{
				// No UI component, unlike the start, stop, pause and restart handlers.
				return false;
			}
		}

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag bag = new ActionPropertyBag();

			try
			{
				ActionProperty opCode = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
				bag.AddOrEdit(opCode);
					
				ActionProperty serviceDisplayProp = new ActionProperty("serviceDisplayName", ActionPropertyType.String, false, "The service display name.");
				bag.AddOrEdit(serviceDisplayProp);
                    
				ActionProperty serviceNameProp = new ActionProperty("serviceName", ActionPropertyType.String, false, "The service name.");
				bag.AddOrEdit(serviceNameProp);

				// From here on the entries are outputs, filled as the response comes back rather
				// than set by the caller.
				ActionProperty requestIdProp = new ActionProperty("requestId", ActionPropertyType.OutputInt, false, "The request id.");
				bag.AddOrEdit(requestIdProp);
                            
				ActionProperty responseProp = new ActionProperty("response", ActionPropertyType.OutputString, false, "The response.");
				bag.AddOrEdit(responseProp);
                            
				// Typed as a dictionary output so a whole set of service properties travels in one
				// entry.
				ActionProperty servicePropertiesProp = new ActionProperty("serviceProperties", ActionPropertyType.OutputDictionary, false, "The properties of the service.");
				bag.AddOrEdit(servicePropertiesProp);

				// Output int marking whether the request was a read or a write.
				ActionProperty isRead = new ActionProperty("isRead", ActionPropertyType.OutputInt, false, "Read or write operation");
				bag.AddOrEdit(isRead);
				
				// Inherited defaults fill in only names not already declared above, compared in
				// lowercase.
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
				// Traced without rethrowing; the caller receives the partially filled bag.
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create default property bag for services controller worker.\r\nError: "+ex.Message);	
			}
			
			return bag;
		}
		
		public override void OnActionDone(CalnoRix.ZalriVio.Instructions.paAction oAction)
		{
            // Looked up on every completion; the as-cast gives null when the key is absent or
            // holds another type.
            ServicesProviderFactory serviceFactory = InstructionFactory.CreateFactory().GetStoredObject("serviceFactory") as ServicesProviderFactory;
            
            if (serviceFactory == null)
                return;
            
            // Hands the finished action, with its output properties, to the factory to collect the
            // response.
            serviceFactory.GetResponse(oAction);
		}
	}
}
