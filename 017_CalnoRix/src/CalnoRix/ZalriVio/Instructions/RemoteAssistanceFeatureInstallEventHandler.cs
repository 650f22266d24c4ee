/*
 * Backs the feature-install action started by the remote assistance handler. It defines the
 * properties that action carries and, when the action finishes, hands the finished action to the
 * waiting request. The link between the two is the installRequestId property, which holds the key
 * under which that request was stored in the instruction factory.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Instructions.Abstractions;
    using CalnoRix.General;
    using System;
    using System.Diagnostics;

    public class RemoteAssistanceFeatureInstallEventHandler : ActionEventHandler
    {
        public RemoteAssistanceFeatureInstallEventHandler()
        {
        }

        /// <summary>
        /// Adds its five properties first, then only those base defaults whose lowercased name is
        /// not already present; any error is logged and the partial bag is returned.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty property = new ActionProperty(RemoteAssistanceProperties.requestingUser, ActionPropertyType.String, false, "The requesting user.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.installRequestId, ActionPropertyType.Object, false, "The install request id.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.FeatureInstall, ActionPropertyType.Boolean, false, "Feature Install.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.FeatureInstallSuccess, ActionPropertyType.Int, false, "The response.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.FeatureInstallError, ActionPropertyType.Int, false, "The error response.");
                propertyBag.AddOrEdit(property);
                foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!propertyBag.ContainsKey(actionProperty.Name.ToLower()))
                    {
                        propertyBag.AddOrEdit(actionProperty);
                    }
                }
            }
            catch (Exception exception)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for remote assitance.\r\nError: {0}", exception.Message), new object[0]);
            }
            return propertyBag;
        }
        

        /// <summary>
        /// Looks up the stored request by the id the finished action carries. If no
        /// RAInstallFeatureRequest is stored under that id, the method returns without doing
        /// anything; otherwise SetResponse hands the finished action to the request.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            string reqId = (oAction.GetProperty(RemoteAssistanceProperties.installRequestId) as string);
           
            RAInstallFeatureRequest req = InstructionFactory.CreateFactory().GetStoredObject(reqId) as RAInstallFeatureRequest;
            if (req == null)
            {
                return;
            }
            req.SetResponse(oAction);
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
