/*
 * Defines the stop-service action. Its bag adds the target serviceName to the base defaults,
 * creation stamps the action with the Stop operation code, and its editor is ucStartStopService.
 */
using System;
using System.Diagnostics;

using paConsole.UI.ActionsUIComponents;
using System.ServiceProcess;

using CalnoRix.General;
using CalnoRix.ServicesDashboardShared;



namespace CalnoRix.ZalriVio.Instructions
{
	public class StopServiceEventHandler : ActionEventHandler
	{
		public StopServiceEventHandler(): base()
		{
		}


        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);

            // The base setup runs first, so any opCode value it sets is overwritten here with the
            // integer value of ServiceProviderOperationCode.Stop.
            e.Action.SetProperty("opCode", Convert.ToInt32(ServiceProviderOperationCode.Stop));
        }



		public override void OnActionDone(paAction oAction)
		{
		}




		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oAbag=new ActionPropertyBag();
			try
			{
				//service name
				ActionProperty serviceNameProperty=new ActionProperty("serviceName",
					ActionPropertyType.Predefined, false, "The name of the service to stop.");
				// serviceName is the one property of its own; the base defaults fill in the rest
				// below, unless one shares its lowercased key.
				oAbag.AddOrEdit(serviceNameProperty );

				//add back remainders
				foreach(ActionProperty remainder in base.CreateDefaultActionPropertyBag().Values)
					if (!oAbag.ContainsKey(remainder.Name.ToLower()))
						oAbag.AddOrEdit(remainder);
			}
			catch(Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Stop Service" +
					"./r/nError: " + ex.Message) ;
			}


			return oAbag;
		}


		//classes
		public override IActionUIComponent GetUIComponent()
		{
			return new ucStartStopService();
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
