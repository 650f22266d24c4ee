/*
 * Defines the feature install action used in the remote assistance flow: its default property bag
 * and the step that hands a finished action back to the request waiting for it.
 * RemoteAssistanceEventHandler stores an RAInstallFeatureRequest under its key and puts that key
 * in installRequestId. When the action is done, OnActionDone finds the request by that key and
 * passes it the action through SetResponse.
 */
using System;
using CalnoRix.ZalriVio.Instructions;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RemoteAssistanceFeatureInstallEventHandler : ActionEventHandler
    {
        public RemoteAssistanceFeatureInstallEventHandler()
        {
        }

        /// <summary>
        /// Builds the bag with the requesting user, the request id, the feature to install and the
        /// success and error results. Base defaults whose lower-cased names are not already present
        /// are added after these. On failure a warning is logged and the partial bag is returned.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            try
            {
                ActionProperty requestingUserProperty = new ActionProperty("requestingUser", ActionPropertyType.STRING, false, "The requesting user.");
                bag.AddOrEdit(requestingUserProperty);

                ActionProperty requestId = new ActionProperty("installRequestId", ActionPropertyType.PROVIDER_OUT, false, "The install request id.");
                bag.AddOrEdit(requestId);

                ActionProperty featureInstallProperty = new ActionProperty("FeatureInstall", ActionPropertyType.INTERNAL, false, "Feature Install.");
                bag.AddOrEdit(featureInstallProperty);

                ActionProperty featureInstallSuccessProperty = new ActionProperty("FeatureInstallSuccess", ActionPropertyType.BOOLEAN, false, "The response.");
                bag.AddOrEdit(featureInstallSuccessProperty);

                ActionProperty featureInstallErrorProperty = new ActionProperty("FeatureInstallError", ActionPropertyType.BOOLEAN, false, "The error response.");
                bag.AddOrEdit(featureInstallErrorProperty);

                foreach (ActionProperty attr in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(attr.Name.ToLower()))
                        bag.AddOrEdit(attr);
                }

            }
            catch (Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, String.Format("Unexpected error occurred during create default property bag for remote assitance.\r\nError: {0}", e.Message));
            }

            return bag;
        }

        /// <summary>
        /// Looks up the request by the action's installRequestId. When no stored
        /// RAInstallFeatureRequest matches, the finished action is dropped and no reply is sent.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            string requestId = oAction.GetProperty("installRequestId") as string;
            RAInstallFeatureRequest request = InstructionFactory.CreateFactory().GetStoredObject(requestId) as RAInstallFeatureRequest;
            if (request != null)
            {
                request.SetResponse(oAction);
            }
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
