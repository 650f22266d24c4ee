/*
 * Defines the start-process-as action. Its property bag holds the executable name plus an optional
 * alternative credential (runAs flag, user name, domain and password), and its editor is the
 * credentials-aware process component. Creation uses the base behaviour, and OnActionDone is
 * empty.
 */
using System;
using System.Diagnostics;

using CalnoRix.General;
using paConsole.UI.ActionsUIComponents;

namespace CalnoRix.ZalriVio.Instructions
{
	public class StartProcessAsEventHandler : ActionEventHandler
	{
		public StartProcessAsEventHandler(): base()
		{
		}


		public override void OnActionDone(paAction oAction)
		{

		}




		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oAbag=new ActionPropertyBag();
			try
			{
				//cmd
				ActionProperty cmdProperty=new ActionProperty("cmd",
					ActionPropertyType.Predefined, false, "The process executable name.");
				oAbag.AddOrEdit(cmdProperty );
				//runAs         
				ActionProperty runAsProperty=new ActionProperty("runAs",
					ActionPropertyType.Predefined, false, "If the value is true , alternative cradential is needed.");
				oAbag.AddOrEdit(runAsProperty );

				//userName
				ActionProperty userNameProperty=new ActionProperty("userName",
					ActionPropertyType.Predefined, false, "Alternative credential user name.");
				oAbag.AddOrEdit(userNameProperty );

				//userDomain
				ActionProperty userDomainProperty=new ActionProperty("userDomain",
					ActionPropertyType.Predefined, false, "Alternative credential user domain.");
				oAbag.AddOrEdit(userDomainProperty );

				//password
				ActionProperty passwordProperty=new ActionProperty("password",
					ActionPropertyType.Predefined, true, "Alternative credential user password.");
				// password is the only property in this bag created with true as the third
				// argument; every other one here passes false.
				oAbag.AddOrEdit(passwordProperty );


				//add back remainders
				foreach(ActionProperty remainder in base.CreateDefaultActionPropertyBag().Values)
					if (!oAbag.ContainsKey(remainder.Name.ToLower()))
						oAbag.AddOrEdit(remainder);
			}
			catch(Exception ex)
			{
				// On failure a warning is traced and the bag is returned as filled so far.
				sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Start Process as" +
					"./r/nError: " + ex.Message);
			}


			return oAbag;
		}


		//classes
		public override IActionUIComponent GetUIComponent()
		{
			return new ucStartProcessAsWithCreds ();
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
