/*
 * Sets up the install-MSI action, which has a UI component. Its default bag holds an msiPath
 * string plus any base defaults whose lowercased names are not already keys.
 */
using System;
using CalnoRix.General;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
	public class InstallMSIEventHandler : ActionEventHandler
	{
		#region CTOR
		public InstallMSIEventHandler() : base() { }
		#endregion

        /// <summary>
        /// The body is empty and the base method is not called, so creating this action sets
        /// nothing from the record.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

		#region CreateDefaultActionPropertyBag()
		
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oProperties = new ActionPropertyBag();

			try
			{
                var msiPathProperty = new ActionProperty("msiPath", ActionPropertyType.String, false, "The msi path to install.");
                oProperties.AddOrEdit(msiPathProperty);  

                foreach (ActionProperty apProperty in base.CreateDefaultActionPropertyBag().Values)
                    if (!oProperties.ContainsKey(apProperty.Name.ToLower()))
                        oProperties.AddOrEdit(apProperty);

			}
			catch(Exception ex)
			{
				// After a failure the bag is returned with only the entries added before the
				// exception.
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Get Screenshot./r/nError: " + ex.Message);
			}

			return oProperties;
		}
		#endregion

        public override bool HasUIComponent => true;
    }
}
