using System;
using CalnoRix.ZalriVio.Instructions;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RemoveAssistanceGPRemoverEventHandler : ActionEventHandler
    {
        public RemoveAssistanceGPRemoverEventHandler()
        {
        }

        /// <summary>
        /// Base defaults are added after these four only when their lower-cased name is not already
        /// present. Any failure is logged as a warning and the bag built so far is returned.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            try
            {
                ActionProperty gpOperationProperty = new ActionProperty("gpOperation", ActionPropertyType.STRING, false, "The gpOperation.");
                bag.AddOrEdit(gpOperationProperty);
                
                ActionProperty requestingUserProperty = new ActionProperty("requestingUser", ActionPropertyType.STRING, false, "The requesting user.");
                bag.AddOrEdit(requestingUserProperty);                

                ActionProperty gpSuccessProperty = new ActionProperty("gpOperationSuccess", ActionPropertyType.BOOLEAN, false, "The response.");
                bag.AddOrEdit(gpSuccessProperty);

                ActionProperty gpErrorProperty = new ActionProperty("gpOperationError", ActionPropertyType.BOOLEAN, false, "The error response.");
                bag.AddOrEdit(gpErrorProperty);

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

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
    }
}
