/*
 * Configures a hypervisor control action: it defines the action's properties, hides running
 * operations from the progress bar, and routes each created action to a chosen remote agent. The
 * property bag starts from the base defaults and adds the operation code, connection settings,
 * extension data, connection info and runtime entries. It also adds a setup-only targetAgentGuid.
 * When an action is created, a non-empty value stored under targetAgentGuid becomes the action's
 * target agent.
 */
using System;
using System.Reflection;

using CalnoRix.General;
using CalnoRix.Remote.Action;

namespace CalnoRix.ZalriVio.Instructions
{
	public class HypervisorControlActionEventHandler : ActionEventHandler
	{
		public HypervisorControlActionEventHandler()
		{
		}

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			// Built on the base bag, so the base defaults are kept alongside the entries added
			// below.
			ActionPropertyBag actionPropertyBag = base.CreateDefaultActionPropertyBag();

			ActionProperty actionProperty = null;

			actionProperty = new ActionProperty("OperationCode", ActionPropertyType.String, false, "Operation code");
			actionPropertyBag.AddOrEdit(actionProperty);

			actionProperty = new ActionProperty("ConnectionSettings", ActionPropertyType.String, true, "Connection settings");
			actionPropertyBag.AddOrEdit(actionProperty);

			actionProperty = new ActionProperty("ExtensionData", ActionPropertyType.String, true, "Extension assemblies");
			actionPropertyBag.AddOrEdit(actionProperty);

			actionProperty = new ActionProperty("ConnectionInfo", ActionPropertyType.Boolean, true, "Connection details");
			actionPropertyBag.AddOrEdit(actionProperty);

			actionProperty = new ActionProperty("CLR_Runtime", ActionPropertyType.Boolean, true, "CLR Runtime");
			actionPropertyBag.AddOrEdit(actionProperty);

			// add setting property
			actionProperty = new ActionProperty("targetAgentGuid", ActionPropertyType.Int32, false, "The remote machine to run the action on.");
			// Marked as a setup property; OnActionCreated reads it back to choose the remote
			// agent.
			actionProperty.IsSetupProperty = true;
			actionPropertyBag.AddOrEdit(actionProperty);

			return actionPropertyBag;
		}

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);

            // No need to track the progress of these actions.
            e.Operation.DismissFromActionProgressBar = true;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);

            // add remote target
            string targetAgentGuid = Convert.ToString(e.Action.GetProperty("targetAgentGuid"));

            // An unset property converts to an empty string, so the action then keeps its existing
            // target agent.
            if (!string.IsNullOrEmpty(targetAgentGuid))
                e.Action.sTargetAgent = targetAgentGuid;
        }

        /// <summary>
        /// Return the value that indicates if the event handler support UI modification
        /// </summary>
        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
