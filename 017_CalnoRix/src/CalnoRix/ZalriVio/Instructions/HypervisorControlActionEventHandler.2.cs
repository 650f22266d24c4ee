using System;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Declares the properties of a hypervisor control action. The operation code, connection data,
    /// extension data, runtime and target agent are added to the base property bag. When the action
    /// is created, a non-empty "targetAgentGuid" becomes the action's target agent.
    /// </summary>
    public class HypervisorControlActionEventHandler : ActionEventHandler
    {

        public HypervisorControlActionEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The base properties come first, and AddOrEdit is used for each addition below so
            // that base entries with the same name are overwritten.
            ActionPropertyBag defaultProperties = base.CreateDefaultActionPropertyBag();

            ActionProperty property;

            property = new ActionProperty("OperationCode", ActionPropertyType.String, false, "Operation code");
            defaultProperties.AddOrEdit(property);

            property = new ActionProperty("ConnectionSettings", ActionPropertyType.String, true, "Connection settings");
            defaultProperties.AddOrEdit(property);

            property = new ActionProperty("ExtensionData", ActionPropertyType.String, true, "Extension assemblies");
            defaultProperties.AddOrEdit(property);

            property = new ActionProperty("ConnectionInfo", ActionPropertyType.Property, true, "Connection details");
            defaultProperties.AddOrEdit(property);

            property = new ActionProperty("CLR_Runtime", ActionPropertyType.Property, true, "CLR Runtime");
            defaultProperties.AddOrEdit(property);

            // This is a hidden setup property that names the agent the action should run on, and
            // OnActionCreated reads it to set the target.
            property = new ActionProperty("targetAgentGuid", ActionPropertyType.Hidden, false, "The remote machine to run the action on.");
            property.IsSetupProperty = true;
            defaultProperties.AddOrEdit(property);

            return defaultProperties;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);            
            // Setting this flag takes the operation off the action progress bar.
            e.Operation.DismissFromActionProgressBar = true;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);

            // Convert.ToString turns a missing (null) value into an empty string, so when the GUID
            // is absent the action's default target agent is kept.
            var targetAgentGuid = Convert.ToString(e.Action.GetProperty("targetAgentGuid"));
            if (!string.IsNullOrEmpty(targetAgentGuid))
            {
                e.Action.sTargetAgent = targetAgentGuid;
            }
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
