/*
 * Defines the plain start-process action. Its only property of its own is the executable name in
 * cmd; the rest of the bag comes from the base defaults, ucStartProcess is its editor, and
 * completion needs no handling.
 */
using System;
using System.Diagnostics;

using CalnoRix.General;
using paConsole.UI.ActionsUIComponents;

namespace CalnoRix.ZalriVio.Instructions
{
	public class StartProcessEventHandler : ActionEventHandler
	{
		public StartProcessEventHandler(): base()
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
		


				//add back remainders
				foreach(ActionProperty remainder in base.CreateDefaultActionPropertyBag().Values)
					if (!oAbag.ContainsKey(remainder.Name.ToLower()))
						oAbag.AddOrEdit(remainder);
			}
			catch(Exception ex)
			{
				// If building the bag throws, a warning is traced and the bag is returned as
				// filled so far, which may be empty.
				sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Start Process as" +
					"./r/nError: " + ex.Message);
			}


			return oAbag;
		}


		//classes
		public override IActionUIComponent GetUIComponent()
		{
			return new ucStartProcess();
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
