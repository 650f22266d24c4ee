/*
 * Defines an MSI install action whose only own property is the msiPath string. Base properties are
 * merged in afterward, and the merge skips names already present. OnActionCreated has an empty
 * body, so no base handling runs at creation, and HasUIComponent reports true. Any exception while
 * building the bag is logged as a warning, and the bag built so far is returned.
 */
using System;
using System.Diagnostics;

using CalnoRix.General;
using CalnoRix.Remote.Action;

namespace CalnoRix.ZalriVio.Instructions
{
	public class InstallMSIEventHandler : ActionEventHandler
	{
		public InstallMSIEventHandler()
		{
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
		}

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag actionPropertyBag = new ActionPropertyBag();
			try
			{
				ActionProperty oActionProperty = new ActionProperty("msiPath", ActionPropertyType.String, false, "The msi path to install.");
				actionPropertyBag.AddOrEdit(oActionProperty);
				
				// add the base action propety for relation between console and service 
				foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
				{
					// The lookup uses the lowercased name, so a base property is skipped when that
					// lowercased key is already in the bag.
					if (actionPropertyBag.ContainsKey(actionProperty.Name.ToLower())) { continue; }
					else
					{
						actionPropertyBag.AddOrEdit(actionProperty);
					}
				}
			}
			catch (Exception e)
			{
				sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Get Screenshot./r/nError: " + e.Message);
			}
			return actionPropertyBag;
		}
		
		/// <summary>
		/// Return the value that indicates if the event handler support UI modification
		/// </summary>
		public override bool HasUIComponent
		{
			get { return true; }
		}
	}
}
