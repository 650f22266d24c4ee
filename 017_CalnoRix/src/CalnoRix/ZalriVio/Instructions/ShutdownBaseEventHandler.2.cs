/*
 * Shared base for shutdown-type actions such as reboot. Creation and completion are forwarded to
 * the interaction handler only when the action's viewResults property converts to true. Actions
 * without it therefore run with no result tracking. The default bag declares shutdownOption,
 * actionId, operation, viewResults and isAbort ahead of the inherited defaults. Derived handlers
 * write operation and shutdownOption at creation before calling this base.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
	public class ShutdownBaseEventHandler : ActionEventHandler
	{

		public ShutdownBaseEventHandler()
		{
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
            // A null viewResults converts to false, so by default the interaction handler is
            // skipped.
            if(!Convert.ToBoolean(e.Action.GetProperty("viewResults")))
			{
				return;
			}
			
			ActionInteractionHandler.OnActionCreated(e);
		}
		
		public override void OnActionDone(paAction oAction)
		{
			// Same check as creation, so only actions that were registered have their completion
			// stored.
			if(!Convert.ToBoolean(oAction.GetProperty("viewResults")))
			{
				return;
			}
			
			ActionInteractionHandler.OnActionDone(oAction);
		}
	
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag bag = new ActionPropertyBag();

			try
			{
				ActionProperty shutdownOptionProp = new ActionProperty("shutdownOption", ActionPropertyType.String, false, "The operation option.");
				bag.AddOrEdit(shutdownOptionProp);     

				ActionProperty actionIdProp = new ActionProperty("actionId", ActionPropertyType.OutputInt, false, "The action id.");
				bag.AddOrEdit(actionIdProp);

				ActionProperty operationProp = new ActionProperty("operation", ActionPropertyType.String, false, "The operation code.");
				bag.AddOrEdit(operationProp);
                    
				// viewResults and isAbort are typed as output ints but read as flags through
				// Convert.ToBoolean here and in RebootEventHandler.
				ActionProperty viewResultsProp = new ActionProperty("viewResults", ActionPropertyType.OutputInt, false, "If the value is true, the progress view will be shown.");
				bag.AddOrEdit(viewResultsProp);
                    
				ActionProperty isAbortProp = new ActionProperty("isAbort", ActionPropertyType.OutputInt, false, "If the value is true, the operation is abort.");
				bag.AddOrEdit(isAbortProp);
                    
				// Inherited defaults are added only where their lowercased name is not already a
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
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Start Service./r/nError: "+ex.Message);	
			}
			return bag;
		}
		
		public override bool HasUIComponent
		{
			get 
			{
				return false;
			}
		}
	}
}
